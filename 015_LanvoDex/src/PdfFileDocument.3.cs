/*
 * Loads an existing PDF from a path, byte array or stream into an in-memory copy, then reads its
 * cross-reference structure, encryption, catalog, document information, header version and mark
 * info. Every constructor copies its input through TrimTrailingZeros and hands the copy to Init,
 * which stores it as sourceStream. Signature checks, header-version reads and saving later seek
 * within that shared stream. The form, bookmarks, attachments, document information and
 * conformance level are built on first access and cached. Save either copies the source bytes and
 * appends an update, or rewrites everything through a temporary cross table that is restored
 * afterwards.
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
/// Represents a PDF document loaded from an existing file, byte array or stream.
/// </summary>
internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Gets or sets whether the document is linearized.
    /// </summary>
    internal bool Linearized
    {
        // Set to true by CheckLinearized while the catalog is built during Init; nothing else in
        // this file sets it.
        get
        {
            return linearized;
        }
        set
        {
            linearized = value;
        }
    }

    /// <summary>
    /// Override the PageNumber property of the PdfDocumentBase.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfPageNumber __n31947bfb9e0da96472aaac41()
    {
        // Returns startPageNumber, which the setter below does not touch; the setter appends to
        // pageNumbers instead.
        return startPageNumber;
    }

    /// <summary>
    /// Override the PageNumber property of the PdfDocumentBase.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override void ᜀ(PdfPageNumber value)
    {
        // Each assignment appends rather than replaces, so repeated sets build the list that
        // WritePageLabels reads by kid index; pageNumbersSet makes WriteDocument call
        // WritePageLabels.
        if (pageNumbers == null)
            pageNumbers = new PdfPageNumberCollection();
        pageNumbersSet = true;
        pageNumbers.Add(value);
    }

    /// <summary>
    /// Gets or sets the password of the document.
    /// </summary>
    internal string Password
    {
        // Assigned by the path and byte-array password constructors only after loading has
        // finished; decryption during Init uses encryptionPassword instead.
        get
        {
            return password;
        }
        set
        {
            password = value;
        }
    }

    /// <summary>
    /// Override the Attachments property of the PdfDocumentBase.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfAttachmentCollection ᜑ()
    {
        // Built once and cached. With no names dictionary in the catalog, InitializeAttachments
        // creates an empty collection and registers it; otherwise the existing dictionary is
        // wrapped and registered with the catalog.
        if (attachments == null)
        {
            bz namesDictionary = GetNamesDictionary();
            if (namesDictionary == null)
            {
                InitializeAttachments();
            }
            else
            {
                attachments = new PdfAttachmentCollection(namesDictionary, CrossTable);
                Catalog.ᜀ(attachments);
            }
        }
        return attachments;
    }

    /// <summary>
    /// Use the color space for print.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfColorSpace __n72e339a6c48df2d7f70e5ceb()
    {
        // Only RGB, CMYK and GrayScale pass through; any other stored value reads as RGB.
        if (colorSpace == PdfColorSpace.RGB
            || colorSpace == PdfColorSpace.CMYK
            || colorSpace == PdfColorSpace.GrayScale)
            return colorSpace;

        return PdfColorSpace.RGB;
    }

    /// <summary>
    /// Use the color space for print.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override void ᜀ(PdfColorSpace value)
    {
        // Uses the same rule as the getter, so assigning any value other than those three stores
        // RGB.
        if (value == PdfColorSpace.RGB
            || value == PdfColorSpace.CMYK
            || value == PdfColorSpace.GrayScale)
            colorSpace = value;
        else
            colorSpace = PdfColorSpace.RGB;
    }

    /// <summary>
    /// Gets or sets whether a new form is created when the document has none.
    /// </summary>
    public bool Dirty
    {
        // Read by the Form getter: when true and the catalog has no form dictionary, an empty form
        // is created and registered instead of returning null.
        get
        {
            return dirty;
        }
        set
        {
            dirty = value;
        }
    }

    /// <summary>
    /// Override the Form property of the PdfDocumentBase.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfForm __ndaa8f60f065c43639695d66b()
    {
        // Resolution order is the cached form, then a form wrapped around the existing dictionary,
        // then a new empty form only when Dirty is true; otherwise the result is null.
        if (interactiveForm != null)
            return interactiveForm;

        bz acroForm = GetAcroFormDictionary();
        if (acroForm != null)
        {
            interactiveForm = new PdfFormWidget(acroForm, CrossTable);
            Catalog.ᜀ(interactiveForm);
            // When PdfPageBase.pod is false, pps is called on every page of the form's owning
            // document that is a PdfPageWidget, right after the form is first loaded.
            if (!PdfPageBase.pod)
            {
                PdfFileDocument document = interactiveForm.CrossTable.ᜍ() as PdfFileDocument;
                for (int i = 0; i < document.Pages.Count; i++)
                {
                    PdfPageWidget page = document.Pages[i] as PdfPageWidget;
                    if (page != null)
                        page.pps();
                }
            }
        }
        else if (Dirty)
        {
            // A new form gets its own reference in the catalog before it is registered, so the
            // catalog points to it when the document is written.
            interactiveForm = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 17), new sprᢡ(interactiveForm));
            Catalog.ᜀ(interactiveForm);
        }
        return interactiveForm;
    }

    /// <summary>
    /// Override the bookmarks property of the PdfDocumentBase.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfBookmarkCollection __n7e6de8310002e8a3b1672ab1()
    {
        // The outline entry is wrapped only when the catalog has it and nothing is cached yet; ᜈ
        // runs once on the new collection.
        if (Catalog.ᜆ(PdfNamedAction.b("", 16)) && bookmarks == null)
        {
            bz outlines = sprᵞ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 16))) as bz;
            bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
            bookmarks.ᜈ();
        }

        // With no outline entry, InitializeBookmarks creates an empty collection and adds a
        // catalog reference to it.
        if (bookmarks == null)
            bookmarks = InitializeBookmarks();

        return bookmarks;
    }

    /// <summary>
    /// Gets the page label tree of the document.
    /// </summary>
    internal sprᥬ PageLabelTree
    {
        get
        {
            // Created on first access with this document and reused afterwards.
            if (pageLabelTree == null)
                pageLabelTree = new sprᥬ(this);
            return pageLabelTree;
        }
    }

    /// <summary>
    /// Set the conformance level.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override void ᜀ(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    /// <summary>
    /// Gets the conformance level of the document.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfConformanceLevel ᜌ()
    {
        // An explicitly set level other than None is returned without looking at the file.
        if (conformanceLevel != PdfConformanceLevel.None)
            return conformanceLevel;

        sprỾ outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 12)) as sprỾ;
        if (outputIntents != null)
        {
            // Entries that are not dictionaries are skipped. The first subtype match gives
            // Pdf_A1B; the second also needs a matching document information entry and gives
            // Pdf_X1A2001. Either match ends the scan.
            for (int i = 0; i < outputIntents.ᜈ(); i++)
            {
                bz intent = outputIntents.ᜂ(i) as bz;
                if (intent == null)
                    continue;

                me subtype = intent.ᜈ(PdfNamedAction.b("", 12)) as me;
                if (subtype.ᜅ() == PdfNamedAction.b("", 12))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }

                if (subtype.ᜅ() == PdfNamedAction.b("", 12)
                    && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 12)))
                {
                    dy value = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 12)) as dy;
                    if (value.ᜆ() == PdfNamedAction.b("", 12))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }

            // A result other than Pdf_A1B, including None, is returned here. Pdf_A1B falls through
            // to the XMP check, so it survives only if the metadata confirms it. For example, an
            // output intent that matches but has no XMP match ends as None.
            if (conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                return conformanceLevel;
        }

        string firstName = PdfNamedAction.b("", 12);
        string secondName = PdfNamedAction.b("", 12);
        XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
        bool found = false;
        // Walks two levels of the XMP tree. A child matches when both named attributes carry the
        // expected values, or when its inner XML holds the marker and its two named child elements
        // carry them. The first match sets Pdf_A1B and found exits both loops.
        foreach (XmlNode rootNode in xmpmeta.ChildNodes)
        {
            foreach (XmlNode childNode in rootNode.ChildNodes)
            {
                XmlAttribute firstAttribute = childNode.Attributes[firstName];
                XmlAttribute secondAttribute = childNode.Attributes[secondName];

                if (firstAttribute != null && secondAttribute != null
                    && firstAttribute.Value == PdfNamedAction.b("", 12)
                    && secondAttribute.Value == PdfNamedAction.b("", 12))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }

                if (childNode.InnerXml.Contains(PdfNamedAction.b("", 12))
                    && childNode[firstName].InnerText == PdfNamedAction.b("", 12)
                    && childNode[secondName].InnerText == PdfNamedAction.b("", 12))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }
            }

            if (found)
                break;
        }

        // With no XMP match the level is reset to None, including a Pdf_A1B taken from the output
        // intents.
        if (!found)
            conformanceLevel = PdfConformanceLevel.None;

        return conformanceLevel;
    }

    #region Constructors

    /// <summary>
    /// Initialize a new instance of the PdfFileDocument class
    /// loads an existing PDF document from file.
    /// </summary>
    /// <param name="fileName">The file to open.</param>
    public PdfFileDocument(string fileName)
        : this(OpenFile(fileName), true)
    {
        // OpenFile's stream goes to the private constructor with disposeStream true, so the file
        // handle is released once its bytes are copied; filePath is kept so SaveChanges can write
        // back to the file.
        isNewDocument = true;
        filePath = fileName;
    }

    /// <summary>
    /// Initialize a new instance of the PdfFileDocument class
    /// loads an existing PDF document with a password from file.
    /// </summary>
    /// <param name="fileName">The file to open.</param>
    /// <param name="sPassword">The password to decrypt the file.</param>
    public PdfFileDocument(string fileName, string sPassword)
        : this(OpenFile(fileName), sPassword)
    {
        // The chained (Stream, string) constructor stores the password in encryptionPassword
        // before Init, so ParseEncryption sees it while loading; Password is only set afterwards.
        isNewDocument = true;
        Password = sPassword;
        filePath = fileName;
    }

    /// <summary>
    /// Initialize a new instance of the PdfFileDocument class
    /// loads an existing PDF document from bytes stream.
    /// </summary>
    /// <param name="data">The bytes stream.</param>
    public PdfFileDocument(byte[] data)
        : this(OpenFile(data), true)
    {
        // The array is wrapped in a MemoryStream, copied and then disposed by the private
        // constructor.
        isNewDocument = true;
    }

    /// <summary>
    /// Initialize a new instance of the PdfFileDocument class
    /// loads an existing PDF document with a password from bytes stream.
    /// </summary>
    /// <param name="data">The bytes stream.</param>
    /// <param name="sPassword">The password to decrypt the bytes stream.</param>
    public PdfFileDocument(byte[] data, string sPassword)
        : this(OpenFile(data), sPassword)
    {
        Password = sPassword;
        isNewDocument = true;
    }

    /// <summary>
    /// Initialize a new instance of the PdfFileDocument class
    /// loads an existing PDF document from stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="disposeStream">Whether the stream is disposed after reading.</param>
    private PdfFileDocument(Stream stream, bool disposeStream)
    {
        // Init works on the trimmed in-memory copy, so the input stream can be disposed straight
        // after copying when disposeStream is true.
        memoryBuffer = new MemoryStream();

        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream fileStream = TrimTrailingZeros(stream);
        if (disposeStream)
        {
            stream.Dispose();
        }
        Init(fileStream);
    }

    /// <summary>
    /// Initialize a new instance of the PdfFileDocument class
    /// loads an existing PDF document from stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public PdfFileDocument(Stream stream)
    {
        // The caller's stream is copied and never disposed here; isNewDocument lets Dispose close
        // the copy held in sourceStream.
        memoryBuffer = new MemoryStream();

        if (stream == null)
            throw new ArgumentNullException("stream");
        Stream fileStream = TrimTrailingZeros(stream);
        Init(fileStream);
        isNewDocument = true;
    }

    /// <summary>
    /// Initialize a new instance of the PdfFileDocument class
    /// loads an existing PDF document with a password from stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="sPassword">The password to decrypt the stream.</param>
    public PdfFileDocument(Stream stream, string sPassword)
    {
        // The password must be stored before Init because ParseEncryption reads encryptionPassword
        // during loading; a wrong password makes Init close the document and throw.
        memoryBuffer = new MemoryStream();

        if (stream == null)
            throw new ArgumentNullException("stream");
        if (sPassword == null)
            throw new ArgumentNullException("stream");
        encryptionPassword = sPassword;
        Stream fileStream = TrimTrailingZeros(stream);
        Init(fileStream);
    }
    #endregion

    /// <summary>
    /// The finalizer passes false, so page render resources are skipped and only the source stream
    /// and cached references are released.
    /// </summary>
    ~PdfFileDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// Opens a file for reading.
    /// </summary>
    /// <param name="sFileName">The file to open.</param>
    /// <returns>The file stream.</returns>
    private static Stream OpenFile(string sFileName)
    {
        // Read-only files are opened for reading only. Other files are tried read-write with
        // FileShare.Read, falling back to read-only when that open raises an IOException.
        if (null == sFileName)
            throw new ArgumentNullException("sFileName");
        if (!File.Exists(sFileName))
            throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));

        FileInfo fileInfo = new FileInfo(sFileName);
        bool isReadOnly = (0 != (fileInfo.Attributes & FileAttributes.ReadOnly));
        if (isReadOnly)
            return fileInfo.OpenRead();

        try
        {
            return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            return fileInfo.OpenRead();
        }
    }

    /// <summary>
    /// Wraps a byte array in a stream.
    /// </summary>
    /// <param name="data">The bytes of the document.</param>
    /// <returns>The memory stream.</returns>
    private static Stream OpenFile(byte[] data)
    {
        // The MemoryStream wraps the caller's array, and the private constructor then copies its
        // bytes.
        if (null == data)
        {
            throw new ArgumentNullException("data");
        }

        return new MemoryStream(data);
    }

    /// <summary>
    /// Saves the changes back to the source stream and, if known, to the source file.
    /// </summary>
    public void SaveChanges()
    {
        // The whole document is first written to memoryBuffer, and then sourceStream must be
        // writable, otherwise a PdfException is thrown before anything is written back.
        Save(memoryBuffer);
        if (!sourceStream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 15));

        using (spr᪑ writer = new spr᪑(sourceStream))
        {
            // In incremental mode the writer is positioned with its own ᜅ value and only the
            // update from WriteDocument is written; otherwise it is given 0 and Save writes the
            // whole document into sourceStream.
            if (FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                WriteDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                Save(sourceStream);
            }

            // Only documents opened from a path copy back to disk. The file is opened with
            // FileMode.Open, so it must still exist, and the whole of sourceStream is copied from
            // position 0.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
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
    /// Creates a new form if the document has none.
    /// </summary>
    public void CreateForm()
    {
        // Does nothing when a form is already cached; otherwise an empty form is created,
        // referenced from the catalog and registered.
        if (interactiveForm == null)
        {
            interactiveForm = new PdfFormWidget(CrossTable);
            Catalog.ᜁ(PdfNamedAction.b("", 9), new sprᢡ(interactiveForm));
            Catalog.ᜀ(interactiveForm);
        }
    }

    /// <summary>
    /// The two public entry points differ only in whether the signer certificate is checked as
    /// well.
    /// </summary>
    internal override bool VerifySignature(string name)
    {
        return VerifySignature(name, false);
    }

    internal bool VerifySignatureWithCertificate(string name)
    {
        return VerifySignature(name, true);
    }

    internal bool VerifySignature(string name, bool checkCertificate)
    {
        // An empty form field collection throws before any lookup. The field is found by name, and
        // its signature dictionary may be stored directly or through a reference. Any failure
        // inside the try becomes an ArgumentException that names the field.
        if (name == null || name == "")
            throw new ArgumentException(PdfNamedAction.b("", 9));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 9));

        PdfSignatureFieldWidget field = FindSignatureField(form, name);
        if (field == null)
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 9), name));

        bz fieldDictionary = field.Dictionary;
        try
        {
            bz signature;
            if (fieldDictionary.ᜈ(PdfNamedAction.b("", 9)) is sprᢡ)
                signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", 9)) as sprᢡ).ᜅ() as bz;
            else
                signature = fieldDictionary.ᜈ(PdfNamedAction.b("", 9)) as bz;

            // A field with no signature dictionary reports false instead of throwing.
            if (signature == null)
                return false;

            // The byte range is read from a second entry when the first one is missing.
            sprỾ byteRange = signature.ᜈ(PdfNamedAction.b("", 9)) as sprỾ;
            if (byteRange == null)
                byteRange = signature.ᜈ(PdfNamedAction.b("", 9)) as sprỾ;

            byte[] signedBytes = GetSignedBytes(byteRange);
            // When the field that follows this one in the collection is a different signature
            // field, the bytes of that field's byte range are checked against this signature
            // instead of this field's own range.
            PdfSignatureFieldWidget nextField = FindFollowingSignatureField(form, name);
            bz nextDictionary = nextField != null ? nextField.Dictionary : null;

            if (nextDictionary != null
                && nextDictionary.ᜈ(PdfNamedAction.b("", 9)) != null
                && (nextDictionary.ᜈ(PdfNamedAction.b("", 9)) as dy).ᜆ() != name)
            {
                sprỾ nextRange = nextDictionary.ᜈ(PdfNamedAction.b("", 9)) as sprỾ;
                if (nextRange == null)
                    nextRange = nextDictionary.ᜈ(PdfNamedAction.b("", 9)) as sprỾ;

                byte[] nextBytes = GetSignedBytes(nextRange);
                return sprṟ.ᜀ(signature, checkCertificate).ᜀ(nextBytes);
            }

            return sprṟ.ᜀ(signature, checkCertificate).ᜀ(signedBytes);
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 9), name));
        }
    }

    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
    {
        // Returns the first signature field whose Signature name matches, or whose dictionary
        // entry string matches; non-signature fields are skipped, and null means no match.
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            bz fieldDictionary = field.Dictionary;

            if (field.Signature != null && field.Signature.SignatureName == name)
                return field;

            if (fieldDictionary != null
                && fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) != null
                && (fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) as dy).ᜆ() == name)
                return field;
        }

        return null;
    }

    /// <summary>
    /// Checks whether the form holds a signed signature field.
    /// </summary>
    internal bool ContainsSignature()
    {
        // For each signature field that has a kids entry, returns true as soon as a kid's resolved
        // value equals the expected string. Otherwise the answer is whether the resolved catalog
        // dictionary has a certain key, or false when that dictionary is missing.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 16));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            bz fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", 16)))
                continue;

            sprỾ kids = sprᵞ.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", 16))) as sprỾ;
            foreach (bz kid in kids)
            {
                if (kid.ᜆ(PdfNamedAction.b("", 16))
                    && (sprᵞ.ᜂ(kid.ᜈ(PdfNamedAction.b("", 16))) as dy).ᜆ() == PdfNamedAction.b("", 16))
                    return true;
            }
        }

        bz acroForm = sprᵞ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 16))) as bz;
        if (acroForm == null)
            return false;
        return acroForm.ᜆ(PdfNamedAction.b("", 16));
    }

    /// <summary>
    /// Removes the signed signature fields from the form.
    /// </summary>
    internal void RemoveSignatures()
    {
        // Uses the same kid test as ContainsSignature to find the fields to remove, then deletes a
        // key from the resolved catalog dictionary.
        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 15));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            bz fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ(PdfNamedAction.b("", 15)))
                continue;

            sprỾ kids = sprᵞ.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b("", 15))) as sprỾ;
            foreach (bz kid in kids)
            {
                if (kid.ᜆ(PdfNamedAction.b("", 15))
                    && (sprᵞ.ᜂ(kid.ᜈ(PdfNamedAction.b("", 15))) as dy).ᜆ() == PdfNamedAction.b("", 15))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        bz acroForm = sprᵞ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 15))) as bz;
        if (acroForm.ᜆ(PdfNamedAction.b("", 15)))
            acroForm.ᜇ(PdfNamedAction.b("", 15));
    }

    private PdfSignatureFieldWidget FindFollowingSignatureField(PdfFormWidget form, string name)
    {
        // Returns the entry after the matching field, cast to a signature field. A match in last
        // position returns itself. Example: for fields [A, B] and name A the result is B; for name
        // B it is B. With no match, the last entry is returned, which is null when it is not a
        // signature field.
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            bz fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null
                && fieldDictionary.ᜈ(PdfNamedAction.b("", 14)) != null
                && (fieldDictionary.ᜈ(PdfNamedAction.b("", 14)) as dy).ᜆ() == name;

            if (!matches)
            {
                if (field.Signature == null || field.Signature.SignatureName != name)
                    continue;
            }

            if (i != form.FieldsWidget.Count - 1)
                return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            return field;
        }

        return field;
    }

    internal byte[] GetSignerData(string name)
    {
        // Fields match either by dictionary entry or by Signature name. A contents value of type
        // th returns null. Exceptions are swallowed and the search moves on to the next matching
        // field, so null also covers failures.
        if (name == null || name == "")
            throw new ArgumentException(PdfNamedAction.b("", 7));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 7));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            bz fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null
                && fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) != null
                && (fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) as dy).ᜆ() == name;

            if (!matches)
            {
                if (field.Signature == null || field.Signature.SignatureName != name)
                    continue;
            }

            try
            {
                bz signature;
                if (fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) is sprᢡ)
                    signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) as sprᢡ).ᜅ() as bz;
                else
                    signature = fieldDictionary.ᜈ(PdfNamedAction.b("", 7)) as bz;

                sprṘ contents = signature.ᜈ(PdfNamedAction.b("", 7));
                if (contents is th)
                    return null;
                return sprṟ.ᜀ(signature).ᜄ();
            }
            catch
            {
            }
        }

        return null;
    }

    internal byte[] GetSignatureContent(string name)
    {
        // Unlike GetSignerData, fields match only through their dictionary entry string, and any
        // failure reading the contents becomes an ArgumentException rather than a skip.
        if (name == null || name == "")
            throw new ArgumentException(PdfNamedAction.b("", 0));

        PdfFormWidget form = (PdfFormWidget)Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
            throw new ApplicationException(PdfNamedAction.b("", 0));

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            bz fieldDictionary = field.Dictionary;
            if (fieldDictionary == null
                || fieldDictionary.ᜈ(PdfNamedAction.b("", 0)) == null
                || (fieldDictionary.ᜈ(PdfNamedAction.b("", 0)) as dy).ᜆ() != name)
                continue;

            try
            {
                bz signature;
                if (fieldDictionary.ᜈ(PdfNamedAction.b("", 0)) is sprᢡ)
                    signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", 0)) as sprᢡ).ᜅ() as bz;
                else
                    signature = fieldDictionary.ᜈ(PdfNamedAction.b("", 0)) as bz;

                return (signature.ᜈ(PdfNamedAction.b("", 0)) as dy).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 0), name));
            }
        }

        return null;
    }

    /// <summary>
    /// Reads the bytes covered by a byte range from the source stream.
    /// </summary>
    private byte[] GetSignedBytes(sprỾ byteRange)
    {
        // The byte range is read as (start, count) pairs; with an odd element count the last
        // element is ignored. The first pass checks that each pair and the running total fit
        // inside the stream, so the total fits the output array.
        long streamLength = sourceStream.Length;
        long total = 0L;
        for (int idx = 0; idx < byteRange.ᜈ() / 2; ++idx)
        {
            int start = (byteRange.ᜂ(2 * idx) as sprស).ᜀ();
            int count = (byteRange.ᜂ(2 * idx + 1) as sprស).ᜀ();
            if (start < 0 || count < 0 || (long)start + count > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
            total += count;
            if (total > streamLength)
                throw new ArgumentOutOfRangeException("byteRange");
        }

        int length = (int)total;
        byte[] output = new byte[length];

        length = 0;
        // The second pass copies each pair back to back. Example: [0, 100, 300, 50] gives 150
        // bytes, with 0–99 first and 300–349 starting at output offset 100.
        for (int idx = 0; idx < byteRange.ᜈ() / 2; ++idx)
        {
            ReadFile(
                output,
                (byteRange.ᜂ(2 * idx) as sprស).ᜀ(),
                length,
                (byteRange.ᜂ(2 * idx + 1) as sprស).ᜀ());
            length += (byteRange.ᜂ(2 * idx + 1) as sprស).ᜀ();
        }

        return output;
    }

    private int ReadFile(
        byte[] output,
        int offset,
        int outputOffset,
        int length)
    {
        // The stream position is saved and restored so that other readers of the shared
        // sourceStream are not moved; the result is the count from a single Read call.
        long state = sourceStream.Position;
        sourceStream.Seek(offset, SeekOrigin.Begin);

        int read = sourceStream.Read(output, outputOffset, length);

        sourceStream.Seek(state, SeekOrigin.Begin);

        return read;
    }

    /// <summary>
    /// Initial the embedded files in the file
    /// </summary>
    /// <returns>List of embbedded files</returns>
    public PdfAttachmentCollection InitializeAttachments()
    {
        // Catalog.ᜇ runs before the collection is added to the names collection that it returns.
        attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        //add embedded files collection to the names dictionary.
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }

    /// <summary>
    /// Initial the bookmarks in the file
    /// </summary>
    /// <returns>List of bookmarks</returns>
    public PdfBookmarkCollection InitializeBookmarks()
    {
        // The catalog gets a reference to the new empty collection, so bookmarks added later are
        // written out.
        bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ(PdfNamedAction.b("", 17), new sprᢡ(bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// saves the document using a specified stream.
    /// </summary>
    /// <param name="stream"></param>
    public override void Save(Stream stream)
    {
        using (spr᪑ writer = new spr᪑(stream))
        {
            // ᜨ runs before the decision is made. A full rewrite happens when the security state
            // differs from the loaded state, when the encryptor reports nen, when incremental
            // update is off, or when the header version differs from FileStructure.Version. For
            // example, a 1.4 header with Version set to 1.7 is rewritten.
            ᜨ();
            bool rewrite = Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.nen())
                || !FileStructure.IncrementalUpdate
                || ReadHeaderVersion(false) != FileStructure.Version;

            if (!rewrite)
            {
                // The incremental path copies the original bytes unchanged and appends the changes
                // after them.
                CopySourceTo(writer);
                WriteDocument(writer);
                return;
            }

            // A new cross table is built from the original's ᜉ and ᜇ values for the rewrite; the
            // finally block puts the original back even when writing throws, so the document stays
            // usable.
            sprᵞ originalCrossTable = CrossTable;
            base.ᜀ(new sprᵞ(originalCrossTable.ᜉ(), originalCrossTable.ᜇ()));
            CrossTable.ᜂ(this);
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                base.ᜀ(originalCrossTable);
            }
        }
    }

    ///<summary>
    ///Add fields
    /// </summary>
    internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
    {
        // A form is created only when there are fields to add; every field is added together with
        // the target page A_1.
        if (A_2.Count > 0 && Form == null)
        {
            CreateForm();
        }

        for (int i = 0, count = A_2.Count; i < count; ++i)
        {
            Form.Fields.ᜀ(A_2[i], A_1);
        }
    }

    /// <summary>
    /// Clone a Page
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<sprỾ> A_2)
    {
        // Delegates to the page collection, which receives the source document, page and array
        // list.
        return this.Pages.ᜀ(A_0, A_1, A_2);
    }

    /// <summary>
    /// Override the DocumentInformation property
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PdfDocumentInformation __n956e6de7a9f35b6174829277()
    {
        // Built once from the trailer's information entry; without that entry the base class's
        // information object is used.
        if (documentInformation == null)
        {
            bz trailer = CrossTable.ᜋ();
            bz info = sprᵞ.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 8))) as bz;
            if (info == null)
                documentInformation = base.DocumentInformation;
            else
                documentInformation = new PdfDocumentInformation(info, Catalog);
        }
        return documentInformation;
    }

    /// <summary>
    /// Get acroform of the PDF.
    /// </summary>
    /// <returns></returns>
    internal override PdfForm GetForm()
    {
        // Ensures a form exists before returning it, which Form alone does when Dirty is false.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
            CreateForm();
        return Form;
    }

    /// <summary>
    /// Closes the document and releases all resource associating it.
    /// </summary>
    public override void Dispose()
    {
        // The finalizer is suppressed because Dispose(true) has already released everything it
        // would.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Clear up all resources.
    /// </summary>
    private void Dispose(bool disposing)
    {
        // The disposed flag makes repeated calls do nothing. Page render objects are disposed only
        // on an explicit Dispose; the source stream is closed only when isNewDocument is set.
        if (disposed)
            return;

        disposed = true;
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                sprᾪ renderPage = page.RenderPage;
                if (renderPage != null)
                    renderPage.Dispose();
            }
        }

        if (isNewDocument && sourceStream != null)
        {
            sourceStream.Close();
            sourceStream.Dispose();
        }

        // References are cleared in every case, so the document cannot be used after disposal.
        sourceStream = null;
        interactiveForm = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Close the document and release its resources.
    /// </summary>
    /// <param name="closeWriter">True to close the writer associated with this document.</param>
    public override void Close(bool closeWriter)
    {
        // Sections are dropped and the base class closes before Dispose releases the stream and
        // page resources.
        m_sections = null;
        base.Close(closeWriter);
        Dispose();
    }

    /// <summary>
    /// Create a member wise clone.
    /// </summary>
    public override object Clone()
    {
        // MemberwiseClone is shallow, so the clone shares the source stream, cross table and
        // cached objects with this document.
        return MemberwiseClone();
    }

    /// <summary>
    /// Writes the page labels of the document.
    /// </summary>
    internal void WritePageLabels()
    {
        // The labels dictionary is created and added to the catalog when missing, and its number
        // array is always replaced with a fresh one.
        bz pageLabels = Catalog.ᜈ(PdfNamedAction.b("", 5)) as bz;
        if (pageLabels == null)
        {
            pageLabels = new bz();
            Catalog.ᜀ(PdfNamedAction.b("", 5), pageLabels);
        }

        sprỾ nums = new sprỾ();
        pageLabels.ᜀ(PdfNamedAction.b("", 5), nums);
        sprṘ pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 5));
        bz pagesDictionary = CrossTable.ᜄ(pagesEntry) as bz;
        sprỾ kids = pagesDictionary.ᜈ(PdfNamedAction.b("", 5)) as sprỾ;
        int pageIndex = 0;

        // Each kid of the pages dictionary adds its starting page index and then its label, and
        // the index moves on by the number of the kid's own kids. Kids with 3 and 5 entries give
        // [0, label0, 3, label1].
        for (int i = 0; i < kids.ᜈ(); i++)
        {
            PdfPageNumber pageNumber = pageNumbers[i];
            // A missing entry in pageNumbers falls back to a default PdfPageNumber.
            if (pageNumber == null)
                pageNumber = new PdfPageNumber();

            nums.ᜃ(new sprស(pageIndex));
            sprᢡ kidReference = kids.ᜂ(i) as sprᢡ;
            bz kid = CrossTable.ᜄ(kidReference) as bz;
            sprỾ kidKids = kid.ᜈ(PdfNamedAction.b("", 5)) as sprỾ;
            pageIndex += kidKids.ᜈ();
            sprឪ labelElement = pageNumber;
            nums.ᜃ(labelElement.ᜀ());
        }
    }

    /// <summary>
    /// Override the Encrypted property of the PdfDocumentBase.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool __n9ba8e90e2376b82eff7294a5()
    {
        return isEncrypted;
    }

    #region Init
    /// <summary>
    /// Reads the document structure from a stream.
    /// </summary>
    /// <param name="stream"></param>
    private void Init(Stream stream)
    {
        // The stream must be readable and seekable because later header, signature and copy reads
        // seek within it.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));

        sourceStream = stream;
        sprᨣ objects = new sprᨣ();
        base.ᜀ(objects);
        m_sections = new PdfSectionCollection(this);
        sprᵞ crossTable = new sprᵞ(stream, this);

        // When the cross table's ᜍ flag is false, objects are parsed from the stream by sprᱩ and
        // handed back to the cross table before it is installed.
        if (!crossTable.ᜌ().ᜍ)
        {
            sprᱩ parser = new sprᱩ(stream, crossTable.ᜌ());
            Dictionary<long, sprᴊ.ai> parsedObjects = parser.ᜀ();
            crossTable.ᜌ().ᜀ(parsedObjects, crossTable);
        }

        base.ᜀ(crossTable);
        // Encryption is parsed right after the cross table is installed and before the catalog is
        // built; ParseDocumentInformation depends on the isEncrypted value set here.
        isEncrypted = ParseEncryption();
        base.ᜀ(CreateCatalog());
        ParseDocumentInformation();
        ReadVersion();
        ParseMarkInfo();
    }

    private void ParseMarkInfo()
    {
        // Missing mark info leaves TaggedPdf unchanged; when the key is present, TaggedPdf takes
        // the boolean value from the entry.
        bz markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 16)) as bz;
        if (markInfo == null)
            return;

        if (markInfo.ᜆ(PdfNamedAction.b("", 16)))
        {
            sprᬌ marked = markInfo.ᜈ(PdfNamedAction.b("", 16)) as sprᬌ;
            FileStructure.TaggedPdf = marked.ᜃ();
        }
    }

    private void ReadVersion()
    {
        // Passes true, so a 1.2 header also turns off incremental update during loading.
        FileStructure.Version = ReadHeaderVersion(true);
    }

    /// <summary>
    /// Reads the PDF version from the file header.
    /// </summary>
    private PdfVersion ReadHeaderVersion(bool updateStructure)
    {
        // Version1_5 is returned whenever the first token lacks the expected prefix, no second
        // token follows, or that token is not in the table.
        PdfVersion pdfVersion = PdfVersion.Version1_5;
        sprᡭ reader = new sprᡭ(sourceStream);
        reader.ᜁ(0L);
        string token = reader.ᜂ();
        if (!token.StartsWith(PdfNamedAction.b("", 18)))
            return pdfVersion;

        token = reader.ᜂ();
        if (token == null)
            return pdfVersion;

        // The static table mapping eight version tokens to 0–7 is built once and then shared.
        if (OperatorTable.ocp == null)
        {
            Dictionary<string, int> versionList = new Dictionary<string, int>(8);
            versionList.Add(PdfNamedAction.b("", 18), 0);
            versionList.Add(PdfNamedAction.b("", 18), 1);
            versionList.Add(PdfNamedAction.b("", 18), 2);
            versionList.Add(PdfNamedAction.b("", 18), 3);
            versionList.Add(PdfNamedAction.b("", 18), 4);
            versionList.Add(PdfNamedAction.b("", 18), 5);
            versionList.Add(PdfNamedAction.b("", 18), 6);
            versionList.Add(PdfNamedAction.b("", 18), 7);
            OperatorTable.ocp = versionList;
        }

        int iVersion;
        if (!OperatorTable.ocp.TryGetValue(token, out iVersion))
            return pdfVersion;

        switch (iVersion)
        {
            case 0:
                pdfVersion = PdfVersion.Version1_0;
                break;
            case 1:
                pdfVersion = PdfVersion.Version1_1;
                break;
            case 2:
                pdfVersion = PdfVersion.Version1_2;
                // Only a 1.2 header with updateStructure set disables incremental update; Save
                // passes false so that comparing versions changes nothing.
                if (updateStructure)
                {
                    FileStructure.IncrementalUpdate = false;
                }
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
        return pdfVersion;
    }

    private sprᥟ CreateCatalog()
    {
        // The catalog object is registered with the document's objects before CheckLinearized
        // inspects it.
        sprᥟ catalog = new sprᥟ(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
        CheckLinearized(catalog);
        return catalog;
    }

    private void CheckLinearized(bz catalog)
    {
        // The first catalog entry may be a reference or a direct dictionary; Linearized is set
        // when it has either of two keys.
        if (catalog.ᜆ(PdfNamedAction.b("", 1)))
        {
            bz entry = null;
            if (catalog.ᜈ(PdfNamedAction.b("", 1)) is sprᢡ)
                entry = (catalog.ᜈ(PdfNamedAction.b("", 1)) as sprᢡ).ᜅ() as bz;
            else if (catalog.ᜈ(PdfNamedAction.b("", 1)) is bz)
                entry = catalog.ᜈ(PdfNamedAction.b("", 1)) as bz;

            if (entry != null
                && (entry.ᜆ(PdfNamedAction.b("", 1)) || entry.ᜆ(PdfNamedAction.b("", 1))))
                Linearized = true;
        }

        // The second entry is checked the same way only when the first did not already set
        // Linearized.
        if (Linearized || !catalog.ᜆ(PdfNamedAction.b("", 1)))
            return;

        bz other = null;
        if (catalog.ᜈ(PdfNamedAction.b("", 1)) is sprᢡ)
            other = (catalog.ᜈ(PdfNamedAction.b("", 1)) as sprᢡ).ᜅ() as bz;
        else if (catalog.ᜈ(PdfNamedAction.b("", 1)) is bz)
            other = catalog.ᜈ(PdfNamedAction.b("", 1)) as bz;

        if (other != null
            && (other.ᜆ(PdfNamedAction.b("", 1)) || other.ᜆ(PdfNamedAction.b("", 1))))
            Linearized = true;
    }

    /// <summary>
    /// Reads the document information and updates it from the metadata.
    /// </summary>
    private void ParseDocumentInformation()
    {
        bz info = null;
        sprṘ infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 16));
        // An entry that is not a reference is wrapped in one before it is resolved.
        if (infoEntry != null)
        {
            if (infoEntry is sprᢡ)
                info = sprᵞ.ᜂ(infoEntry) as bz;
            else
                info = sprᵞ.ᜂ(new sprᢡ(infoEntry)) as bz;
        }

        // Only for encrypted documents that have XMP metadata, each of six existing information
        // entries is overwritten with its metadata value when that value is not empty and differs
        // from the current one.
        if (info != null && isEncrypted && Catalog.ᜊ() != null)
        {
            XmpMetadata metaData = Catalog.ᜊ();

            if (info.ᜆ(PdfNamedAction.b("", 16))
                && metaData.PDFSchema != null
                && metaData.PDFSchema.ᜅ() != string.Empty
                && metaData.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 16)) as dy).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 16), new dy(metaData.PDFSchema.ᜅ()));
            }

            if (info.ᜆ(PdfNamedAction.b("", 16))
                && metaData.DublinCoreSchema.ᜍ().ᜄ() != null
                && metaData.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && metaData.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 16)) as dy).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 16), new dy(metaData.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (info.ᜆ(PdfNamedAction.b("", 16))
                && metaData.DublinCoreSchema != null
                && metaData.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && metaData.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 16)) as dy).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 16), new dy(metaData.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (info.ᜆ(PdfNamedAction.b("", 16))
                && metaData.BasicSchema != null
                && metaData.BasicSchema.ᜌ() != string.Empty
                && metaData.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 16)) as dy).ᜆ())
            {
                info.ᜀ(PdfNamedAction.b("", 16), new dy(metaData.BasicSchema.ᜌ()));
            }

            if (info.ᜆ(PdfNamedAction.b("", 16)) && metaData.BasicSchema != null)
            {
                DateTime modifyDate = metaData.BasicSchema.ᜅ();
                // The two dates are compared in their default string form but written back using a
                // fixed format string.
                if (modifyDate.ToString() != string.Empty
                    && modifyDate.ToString() != (info.ᜈ(PdfNamedAction.b("", 16)) as dy).ᜆ())
                {
                    info.ᜀ(PdfNamedAction.b("", 16), new dy(modifyDate.ToString(PdfNamedAction.b("", 16))));
                }
            }

            if (info.ᜆ(PdfNamedAction.b("", 16)) && metaData.BasicSchema != null)
            {
                DateTime createDate = metaData.BasicSchema.ᜋ();
                if (createDate.ToString() != string.Empty
                    && createDate.ToString() != (info.ᜈ(PdfNamedAction.b("", 16)) as dy).ᜆ())
                {
                    info.ᜀ(PdfNamedAction.b("", 16), new dy(createDate.ToString(PdfNamedAction.b("", 16))));
                }
            }
        }

        // The resolved dictionary is wrapped and registered against its element, so later writes
        // use this information object.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            sprឪ infoElement = documentInformation;
            PdfObjects.ᜀ(info, infoElement.ᜀ());
        }
    }

    /// <summary>
    /// Sets up decryption when the document is encrypted.
    /// </summary>
    /// <returns>True if the document is encrypted.</returns>
    private bool ParseEncryption()
    {
        bool encrypted = false;
        bz trailer = CrossTable.ᜋ();
        // Without an encrypt dictionary the document is treated as unencrypted and no security
        // object is created.
        bz encryptDictionary = CrossTable.ᜇ();
        if (encryptDictionary == null)
            return encrypted;

        if (encryptionPassword == null)
            encryptionPassword = string.Empty;

        // The trailer ID array is required; only its first element is passed to the password
        // check.
        sprṘ idEntry = trailer.ᜈ(PdfNamedAction.b("", 17));
        if (idEntry == null)
            throw new PdfDocumentException(PdfNamedAction.b("", 17));

        sprỾ idArray = idEntry as sprỾ;
        dy firstId = idArray.ᜂ(0) as dy;
        encrypted = true;
        sprἘ encryptor = new sprἘ();

        if (encryptDictionary.ᜆ(PdfNamedAction.b("", 17)))
            encryptor.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", 17)) as sprᬌ).ᜃ());

        encryptor.ᜁ(encryptDictionary);
        // A failed password check closes the document before throwing, because the constructor
        // will not finish and the caller gets no instance to dispose.
        if (!encryptor.ᜀ(encryptionPassword, firstId))
        {
            Close(true);
            throw new PdfDocumentException(PdfNamedAction.b("", 17));
        }

        encryptDictionary.ᜃ(false);
        // On success the encryptor is stored in a new security object and given to the cross
        // table, so reading later objects goes through it.
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        base.ᜀ(security);
        CrossTable.ᜀ(encryptor);
        return encrypted;
    }

    private bz GetAcroFormDictionary()
    {
        sprᥟ catalog = Catalog;
        // The dictionary resolved from the catalog is used as it is when its fields array has
        // entries. When that array is empty, including the empty default left when the key is
        // absent, and the catalog has the entry, the dictionary is resolved again from the
        // catalog.
        bz acroForm = sprᵞ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 12))) as bz;
        sprỾ fields = new sprỾ();

        if (acroForm != null && acroForm.ᜆ(PdfNamedAction.b("", 12)))
            fields = acroForm.ᜈ(PdfNamedAction.b("", 12)) as sprỾ;

        if (catalog.ᜆ(PdfNamedAction.b("", 12)) && fields.ᜈ() == 0)
            acroForm = sprᵞ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 12))) as bz;

        return acroForm;
    }

    private bz GetNamesDictionary()
    {
        sprᥟ catalog = Catalog;
        // Returns null when the catalog entry is missing or does not resolve to a dictionary.
        return sprᵞ.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 2))) as bz;
    }
    #endregion

    #region Save
    private void WriteDocument(spr᪑ writer)
    {
        // Order matters: the document body is written first, then page labels if any were set,
        // then the cross table, and the trailer writer is created last.
        writer.ᜀ(this);
        if (pageNumbersSet)
            WritePageLabels();

        CrossTable.ᜅ(writer);
        sprᴥ trailerWriter = new sprᴥ(writer);
        base.ᜀ(trailerWriter);
    }

    private void CopySourceTo(spr᪑ writer)
    {
        // Copies the whole source from position 0 with a single Read; the length is cast to int.
        long length = sourceStream.Length;
        byte[] buffer = new byte[length];
        sourceStream.Position = 0L;
        sourceStream.Read(buffer, 0, (int)length);
        writer.ᜀ(buffer);
    }

    /// <summary>
    /// Copies the stream into memory without its trailing zero bytes.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        // Reads the whole input from position 0 and drops trailing zero bytes. For example, data
        // ending in three zero bytes loses those three. The returned stream is left at its end, so
        // readers seek before use, as ReadHeaderVersion does.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);

        int last = data.Length - 1;
        while (data[last] == 0)
            last--;

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
    #endregion
}
