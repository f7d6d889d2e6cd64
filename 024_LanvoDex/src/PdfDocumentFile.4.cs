/*
 * Loads an existing PDF from a path, a byte array or a stream and copies it into a memory stream
 * with trailing zero bytes removed. It then parses the cross-reference table, encryption, catalog,
 * document information, header version and tagging flag in a fixed order. Catalog parts such as
 * the form, attachments, bookmarks, document information and conformance level are wrapped on
 * first access and cached in fields. Saving either appends an incremental update after the
 * original bytes or writes a complete document through a temporary cross table, and SaveToFile can
 * copy the result back to the opened path. Signature helpers find signature fields by name and
 * read signed byte ranges straight from the in-memory copy.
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
/// Every constructor goes through CreateRenderedFileStream and ParseDocument, so fileStream holds
/// an in-memory copy of the input rather than the caller's stream.
/// </summary>
internal class PdfDocumentFile : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Set by InspectCatalog when the inspected catalog entry contains one of the keys it checks;
    /// read back through GetDirtyFlag.
    /// </summary>
    private bool dirtyFlag;

    private PdfPageNumber pageNumber;

    /// <summary>
    /// Filled by SetPageNumber. RebuildPageNumbers reads it by kid position when hasPageNumbers is
    /// true.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;

    /// <summary>
    /// Tells SaveDocument to rebuild the page-label array. The first SetPageNumber call sets it,
    /// and nothing here resets it.
    /// </summary>
    private bool hasPageNumbers;

    private string password;

    private PdfAttachmentCollection attachments;

    private PdfColorSpace colorSpace;

    /// <summary>
    /// When true, LoadForm creates a new empty form for a document that has no form dictionary;
    /// when false, LoadForm returns null in that case.
    /// </summary>
    private bool formDirty;

    private PdfFormWidget form;

    private PdfBookmarkCollection bookmarks;

    /// <summary>
    /// Cache for GetConformanceLevel. None means the level is not yet known, so detection runs
    /// again on the next call.
    /// </summary>
    private PdfConformanceLevel conformance;

    /// <summary>
    /// Set by every constructor except the public stream-plus-password one when called directly;
    /// Dispose closes fileStream only when this is true.
    /// </summary>
    private bool fullLoading;

    /// <summary>
    /// Set only by the path constructors. SaveToFile copies the saved bytes into this file when it
    /// is non-empty.
    /// </summary>
    private string fileName;

    /// <summary>
    /// Target of the full Save performed at the start of SaveToFile.
    /// </summary>
    private MemoryStream openedFile = new MemoryStream();

    /// <summary>
    /// Checked by doInitializePermissions during parsing; a null value is replaced there by an
    /// empty string before the check.
    /// </summary>
    private string decryptPassword;

    /// <summary>
    /// The zero-trimmed in-memory copy assigned by ParseDocument. Signature byte ranges,
    /// CopyOriginal and header version detection all read from it.
    /// </summary>
    private Stream fileStream;

    /// <summary>
    /// Result of doInitializePermissions. Save compares it with Security.Enabled when deciding
    /// whether an incremental update is allowed.
    /// </summary>
    private bool isEncrypted;

    private PdfDocumentInformation documentInformation;

    private bool disposed;

    internal bool GetDirtyFlag()
    {
        return dirtyFlag;
    }

    internal void SetDirtyFlag(bool value)
    {
        dirtyFlag = value;
    }

    public override PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// Each call appends rather than replaces, so the Nth call supplies the label for the Nth kid
    /// of the page tree root when RebuildPageNumbers runs.
    /// </summary>
    public override void SetPageNumber(PdfPageNumber value)
    {
        if (pageNumbers == null)
        {
            pageNumbers = new PdfPageNumberCollection();
        }
        hasPageNumbers = true;
        pageNumbers.Add(value);
    }

    internal string GetPassword()
    {
        return password;
    }

    internal void SetPassword(string value)
    {
        password = value;
    }

    public override PdfAttachmentCollection GetAttachments()
    {
        if (attachments == null)
        {
            // With no embedded-files dictionary, CreateAttachments builds an empty collection and
            // registers it. Otherwise the existing dictionary is wrapped and handed to the
            // catalog.
            PdfDictionary embeddedFiles = GetEmbeddedFilesDictionary();
            if (embeddedFiles == null)
            {
                CreateAttachments();
            }
            else
            {
                attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                if (attachments != null)
                {
                    Catalog.SetAttachments(attachments);
                }
            }
        }
        return attachments;
    }

    public override PdfColorSpace GetColorSpace()
    {
        // Any stored value other than RGB, CMYK or GrayScale reads back as RGB, so callers only
        // ever see those three.
        if (colorSpace != PdfColorSpace.RGB && colorSpace != PdfColorSpace.CMYK && colorSpace != PdfColorSpace.GrayScale)
        {
            return PdfColorSpace.RGB;
        }
        return colorSpace;
    }

    public override void SetColorSpace(PdfColorSpace value)
    {
        // Values outside the three supported spaces are stored as RGB rather than rejected.
        if (value != PdfColorSpace.RGB && value != PdfColorSpace.CMYK && value != PdfColorSpace.GrayScale)
        {
            colorSpace = PdfColorSpace.RGB;
        }
        else
        {
            colorSpace = value;
        }
    }

    public bool GetFormDirty()
    {
        return formDirty;
    }

    public void SetFormDirty(bool value)
    {
        formDirty = value;
    }

    public override PdfForm LoadForm()
    {
        // The form is built once and cached, so later calls return the same instance or keep
        // retrying while it is still null.
        if (form == null)
        {
            PdfDictionary acroForm = GetAcroFormDictionary();
            if (acroForm == null)
            {
                // Without a form dictionary, a new form is created and registered in the catalog
                // only after SetFormDirty(true). Otherwise form stays null and the lookup is
                // repeated on the next call.
                if (GetFormDirty())
                {
                    form = new PdfFormWidget(CrossTable);
                    Catalog.SetItem(PdfNamedAction.b("", 18), new PdfReferenceHolder((IPdfWrapper)form));
                    Catalog.SetForm(form);
                }
            }
            else
            {
                form = new PdfFormWidget(acroForm, CrossTable);
                if (form != null)
                {
                    Catalog.SetForm(form);
                    // Unless the static IgnoreWidgets switch is set, widgets are loaded on every
                    // PdfPageWidget page of the document that owns the form's cross table.
                    if (!PdfPageBase.IgnoreWidgets)
                    {
                        for (int i = 0; i < (form.CrossTable.GetDocument() as PdfDocumentFile).Pages.Count; i++)
                        {
                            if ((form.CrossTable.GetDocument() as PdfDocumentFile).Pages[i] is PdfPageWidget)
                            {
                                ((form.CrossTable.GetDocument() as PdfDocumentFile).Pages[i] as PdfPageWidget).LoadWidgets();
                            }
                        }
                    }
                }
            }
        }
        return form;
    }

    public override PdfBookmarkCollection GetBookmarks()
    {
        // An existing outline entry is read only while nothing is cached. The loaded collection
        // checks its named destinations before it is returned.
        if (Catalog.ContainsKey(PdfNamedAction.b("", 15)) && bookmarks == null)
        {
            PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 15))) as PdfDictionary;
            bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
            bookmarks.VerifyNameDestination();
            return bookmarks;
        }
        // With no such entry, CreateBookmarks builds an empty collection and registers it in the
        // catalog.
        if (bookmarks == null)
        {
            bookmarks = CreateBookmarks();
        }
        return bookmarks;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformance = value;
    }

    public override PdfConformanceLevel GetConformanceLevel()
    {
        // A level set through SetConformanceLevel or found earlier is returned without scanning
        // again.
        if (conformance != PdfConformanceLevel.None)
        {
            return conformance;
        }
        // Scans the catalog's output intents array, skipping entries that are not dictionaries.
        // The first matching intent decides between Pdf_A1B and Pdf_X1A2001.
        PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.b("", 12)) as PdfArray;
        if (outputIntents != null)
        {
            for (int i = 0; i < outputIntents.GetCount(); i++)
            {
                PdfDictionary intent = outputIntents.GetElement(i) as PdfDictionary;
                if (intent == null)
                {
                    continue;
                }
                PdfName subtype = intent.GetValue(PdfNamedAction.b("", 12)) as PdfName;
                if (subtype.GetValue() == PdfNamedAction.b("", 12))
                {
                    conformance = PdfConformanceLevel.Pdf_A1B;
                    break;
                }
                // Pdf_X1A2001 also needs a matching string in the document information dictionary.
                if (subtype.GetValue() == PdfNamedAction.b("", 12) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 12)))
                {
                    PdfString value = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 12)) as PdfString;
                    if (value.GetValue() == PdfNamedAction.b("", 12))
                    {
                        conformance = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }
        // Any result other than Pdf_A1B from the intents, including None, is final. A Pdf_A1B
        // result, or a missing intents array, falls through to the XMP check, which either
        // confirms Pdf_A1B or resets the level to None.
        if (outputIntents != null && conformance != PdfConformanceLevel.Pdf_A1B)
        {
            return conformance;
        }
        string firstKey = PdfNamedAction.b("", 12);
        string secondKey = PdfNamedAction.b("", 12);
        XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
        bool found = false;
        // Walks two levels below the XMP root. A grandchild matches either through two attributes
        // or through the text of two child elements, and the first match stops both loops.
        foreach (XmlNode node in xmpmeta.ChildNodes)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                XmlAttribute firstAttribute = child.Attributes[firstKey];
                XmlAttribute secondAttribute = child.Attributes[secondKey];
                if (firstAttribute != null && secondAttribute != null && firstAttribute.Value == PdfNamedAction.b("", 12) && secondAttribute.Value == PdfNamedAction.b("", 12))
                {
                    conformance = PdfConformanceLevel.Pdf_A1B;
                    found = true;
                    break;
                }
                if (child.InnerXml.Contains(PdfNamedAction.b("", 12)) && child[firstKey].InnerText == PdfNamedAction.b("", 12) && child[secondKey].InnerText == PdfNamedAction.b("", 12))
                {
                    conformance = PdfConformanceLevel.Pdf_A1B;
                    found = true;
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
        return conformance;
    }

    /// <summary>
    /// repair: true makes the private constructor dispose the FileStream once it has been copied to
    /// memory, so the file is not held open after construction.
    /// </summary>
    public PdfDocumentFile(string fileName)
        : this(CreateDocumentStream(fileName), repair: true)
    {
        fullLoading = true;
        this.fileName = fileName;
    }

    /// <summary>
    /// The password goes to the stream-plus-password constructor for decryption during parsing and
    /// is also kept for GetPassword.
    /// </summary>
    public PdfDocumentFile(string fileName, string password)
        : this(CreateDocumentStream(fileName), password)
    {
        fullLoading = true;
        SetPassword(password);
        this.fileName = fileName;
    }

    public PdfDocumentFile(byte[] contents)
        : this(CreateDocumentStream(contents), repair: true)
    {
        fullLoading = true;
    }

    public PdfDocumentFile(byte[] data, string password)
        : this(CreateDocumentStream(data), password)
    {
        SetPassword(password);
        fullLoading = true;
    }

    /// <summary>
    /// When repair is true the source stream is disposed after copying, and ParseDocument works
    /// only on the copy.
    /// </summary>
    private PdfDocumentFile(Stream fileStream, bool repair)
    {
        if (fileStream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        Stream renderedFileStream = CreateRenderedFileStream(fileStream);
        if (repair)
        {
            fileStream.Dispose();
        }
        ParseDocument(renderedFileStream);
    }

    /// <summary>
    /// The caller's stream is read from position 0 into a copy and left open, with its position
    /// moved by that read.
    /// </summary>
    public PdfDocumentFile(Stream fileStream)
    {
        if (fileStream == null)
        {
            throw new ArgumentNullException("fileStream");
        }
        Stream renderedFileStream = CreateRenderedFileStream(fileStream);
        ParseDocument(renderedFileStream);
        fullLoading = true;
    }

    /// <summary>
    /// A null password throws here rather than defaulting. decryptPassword must be set before
    /// ParseDocument because the permission check runs inside it.
    /// </summary>
    public PdfDocumentFile(Stream fileStream, string password)
    {
        if (fileStream == null)
        {
            throw new ArgumentNullException("fileStream");
        }
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        decryptPassword = password;
        Stream renderedFileStream = CreateRenderedFileStream(fileStream);
        ParseDocument(renderedFileStream);
    }

    /// <summary>
    /// Dispose(false) skips the page renderers but still clears fields and may close fileStream.
    /// </summary>
    ~PdfDocumentFile()
    {
        Dispose(false);
    }

    private static Stream CreateDocumentStream(string fileName)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException("fileName");
        }
        if (!File.Exists(fileName))
        {
            throw new ArgumentException(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
        }
        FileInfo fileInfo = new FileInfo(fileName);
        // Read-only files are opened for reading only. Otherwise read-write access with
        // FileShare.Read is tried first, and an IOException such as a sharing conflict falls back
        // to a plain read.
        bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return fileInfo.OpenRead();
        }
        try
        {
            return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            return fileInfo.OpenRead();
        }
    }

    private static Stream CreateDocumentStream(byte[] contents)
    {
        // The array is wrapped in a MemoryStream, which CreateRenderedFileStream then copies.
        if (contents == null)
        {
            throw new ArgumentNullException("contents");
        }
        MemoryStream result = new MemoryStream(contents);
        return result;
    }

    public void SaveToFile()
    {
        // A full Save into openedFile runs first. The writable check that follows applies to
        // fileStream, the in-memory copy.
        Save(openedFile);
        if (!fileStream.CanWrite)
        {
            throw new PdfException("Can not write to the file stream");
        }
        using (PdfWriter writer = new PdfWriter(fileStream))
        {
            // In incremental mode the update is appended after the existing bytes of fileStream.
            // Otherwise the whole document is rewritten from position 0 through Save.
            if (FileStructure.IncrementalUpdate)
            {
                writer.SetPosition(writer.GetLength());
                SaveDocument(writer);
            }
            else
            {
                writer.SetPosition(0L);
                Save(fileStream);
            }
            // When the document was opened from a path, the whole of fileStream is then copied
            // into that file starting at offset 0.
            if (!string.IsNullOrEmpty(fileName))
            {
                using (FileStream output = new FileStream(fileName, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)fileStream.Length;
                    fileStream.Position = 0L;
                    byte[] buffer = new byte[length];
                    fileStream.Read(buffer, 0, length);
                    output.Write(buffer, 0, length);
                    output.Flush();
                }
            }
        }
    }

    public void EnsureForm()
    {
        // Creates and registers an empty form only when none is cached, so repeated calls do
        // nothing.
        if (form == null)
        {
            form = new PdfFormWidget(CrossTable);
            Catalog.SetItem(PdfNamedAction.b("", 2), new PdfReferenceHolder((IPdfWrapper)form));
            Catalog.SetForm(form);
        }
    }

    internal override bool VerifySignature(string signatureName)
    {
        // An empty name throws ArgumentException, a form without fields throws
        // ApplicationException, and an unknown name throws ApplicationException with the name
        // formatted in.
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 0));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 0));
        }
        PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", 0), signatureName));
        }
        PdfDictionary fieldDictionary = field.Dictionary;
        bool result;
        try
        {
            // The signature entry may be an indirect reference or an inline dictionary. A missing
            // entry makes the method return false instead of throwing.
            PdfDictionary signature = fieldDictionary.GetValue(PdfNamedAction.b("", 0)) is PdfReferenceHolder
                ? (fieldDictionary.GetValue(PdfNamedAction.b("", 0)) as PdfReferenceHolder).GetObject() as PdfDictionary
                : fieldDictionary.GetValue(PdfNamedAction.b("", 0)) as PdfDictionary;
            if (signature == null)
            {
                return false;
            }
            // If the first array lookup yields nothing, a second entry is tried before the range
            // is read.
            PdfArray byteRange = signature.GetValue(PdfNamedAction.b("", 0)) as PdfArray;
            if (byteRange == null)
            {
                byteRange = signature.GetValue(PdfNamedAction.b("", 0)) as PdfArray;
            }
            byte[] signedData = ReadByteRange(byteRange);
            PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signatureName);
            PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
            // When the field after this one carries a different name, this signature's provider is
            // checked against that next field's byte range; otherwise it is checked against its
            // own range.
            if (nextDictionary != null && nextDictionary.GetValue(PdfNamedAction.b("", 0)) != null && (nextDictionary.GetValue(PdfNamedAction.b("", 0)) as PdfString).GetValue() != signatureName)
            {
                PdfArray nextByteRange = nextDictionary.GetValue(PdfNamedAction.b("", 0)) as PdfArray;
                if (nextByteRange == null)
                {
                    nextByteRange = nextDictionary.GetValue(PdfNamedAction.b("", 0)) as PdfArray;
                }
                byte[] nextData = ReadByteRange(nextByteRange);
                result = PdfCryptoProvider.Create(signature).Verify(nextData);
            }
            else
            {
                result = PdfCryptoProvider.Create(signature).Verify(signedData);
            }
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", 0), signatureName));
        }
        return result;
    }

    /// <summary>
    /// Returns the first signature field whose attached Signature has the name, or whose dictionary
    /// name string equals it. Non-signature fields are skipped, and null means no match.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }
            if (fieldDictionary != null && fieldDictionary.GetValue(PdfNamedAction.b("", 9)) != null && (fieldDictionary.GetValue(PdfNamedAction.b("", 9)) as PdfString).GetValue() == signatureName)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as a signature field's referenced dictionaries contain the matching
    /// entry value; otherwise it falls back to the catalog permissions check below.
    /// </summary>
    internal bool HasSignatures()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 13));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 13)))
            {
                continue;
            }
            PdfArray references = PdfCrossTable.Dereference(fieldDictionary.GetValue(PdfNamedAction.b("", 13))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 13)) && (PdfCrossTable.Dereference(reference.GetValue(PdfNamedAction.b("", 13))) as PdfString).GetValue() == PdfNamedAction.b("", 13))
                {
                    return true;
                }
            }
        }
        // With no matching field, the answer depends only on whether the dereferenced catalog
        // permissions dictionary exists and contains the entry.
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 13))) as PdfDictionary;
        if (permissions == null || !permissions.ContainsKey(PdfNamedAction.b("", 13)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes each signature field whose referenced dictionaries contain the matching entry value,
    /// then removes the entry from the catalog permissions dictionary.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 7));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 7)))
            {
                continue;
            }
            PdfArray references = PdfCrossTable.Dereference(fieldDictionary.GetValue(PdfNamedAction.b("", 7))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.ContainsKey(PdfNamedAction.b("", 7)) && (PdfCrossTable.Dereference(reference.GetValue(PdfNamedAction.b("", 7))) as PdfString).GetValue() == PdfNamedAction.b("", 7))
                {
                    formWidget.FieldsWidget.Remove(field);
                }
            }
        }
        // The permissions dictionary entry is removed only when it is present.
        PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 7))) as PdfDictionary;
        if (permissions.ContainsKey(PdfNamedAction.b("", 7)))
        {
            permissions.Remove(PdfNamedAction.b("", 7));
        }
    }

    /// <summary>
    /// Finds the field matched by dictionary name or Signature name and returns the item after it,
    /// cast to a signature field; a match on the last item returns that item itself.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
    {
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null && fieldDictionary.GetValue(PdfNamedAction.b("", 14)) != null && (fieldDictionary.GetValue(PdfNamedAction.b("", 14)) as PdfString).GetValue() == signatureName;
            if (!matches && (field.Signature == null || field.Signature.SignatureName != signatureName))
            {
                continue;
            }
            // For fields [A, B, C] and a match on B this returns C, and a match on C returns C. A
            // non-signature item right after the match yields null.
            if (i != formWidget.FieldsWidget.Count - 1)
            {
                return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
            }
            return field;
        }
        // Without any match this returns the cast of the final item, which is either that
        // signature field or null.
        return field;
    }

    /// <summary>
    /// Matches a field the same way as FindSignatureField and returns the signed content reported
    /// by the crypto provider. A PdfNull contents entry gives null.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 17));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 17));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null && fieldDictionary.GetValue(PdfNamedAction.b("", 17)) != null && (fieldDictionary.GetValue(PdfNamedAction.b("", 17)) as PdfString).GetValue() == signatureName;
            if (!matches && (field.Signature == null || field.Signature.SignatureName != signatureName))
            {
                continue;
            }
            try
            {
                PdfDictionary signature = fieldDictionary.GetValue(PdfNamedAction.b("", 17)) is PdfReferenceHolder
                    ? (fieldDictionary.GetValue(PdfNamedAction.b("", 17)) as PdfReferenceHolder).GetObject() as PdfDictionary
                    : fieldDictionary.GetValue(PdfNamedAction.b("", 17)) as PdfDictionary;
                IPdfPrimitive contents = signature.GetValue(PdfNamedAction.b("", 17));
                if (contents is PdfNull)
                {
                    return null;
                }
                return PdfCryptoProvider.Create(signature).GetSignedContent();
            }
            catch
            {
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetSignatureContents, fields match only through the dictionary name string, not
    /// through Signature.SignatureName.
    /// </summary>
    internal byte[] GetSignatureCertificate(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", 12));
        }
        PdfFormWidget formWidget = (PdfFormWidget)Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", 12));
        }
        for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }
            PdfDictionary fieldDictionary = field.Dictionary;
            if (fieldDictionary == null || fieldDictionary.GetValue(PdfNamedAction.b("", 12)) == null || (fieldDictionary.GetValue(PdfNamedAction.b("", 12)) as PdfString).GetValue() != signatureName)
            {
                continue;
            }
            try
            {
                PdfDictionary signature = fieldDictionary.GetValue(PdfNamedAction.b("", 12)) is PdfReferenceHolder
                    ? (fieldDictionary.GetValue(PdfNamedAction.b("", 12)) as PdfReferenceHolder).GetObject() as PdfDictionary
                    : fieldDictionary.GetValue(PdfNamedAction.b("", 12)) as PdfDictionary;
                return (signature.GetValue(PdfNamedAction.b("", 12)) as PdfString).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 12), signatureName));
            }
        }
        return null;
    }

    /// <summary>
    /// The array holds (start, count) pairs; an odd trailing element is ignored because of the
    /// integer division. For example [0, 100, 200, 50] on a 300-byte stream yields 150 bytes: 0 to
    /// 99 followed by 200 to 249.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = fileStream.Length;
        long total = 0L;
        // First pass: each pair must lie inside the stream and the running total must not exceed
        // the stream length, otherwise PdfException is thrown before anything is allocated.
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetElement(2 * i) as PdfInteger).GetValue();
            int count = (byteRange.GetElement(2 * i + 1) as PdfInteger).GetValue();
            if (start < 0 || count < 0 || (long)start + count > streamLength)
            {
                throw new PdfException("Invalid signature byte range");
            }
            total += count;
            if (total > streamLength)
            {
                throw new PdfException("Invalid signature byte range");
            }
        }
        byte[] data = new byte[(int)total];
        int offset = 0;
        // Second pass copies each range into the buffer back to back, advancing offset by each
        // count.
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int count = (byteRange.GetElement(2 * i + 1) as PdfInteger).GetValue();
            ReadBytes(data, (byteRange.GetElement(2 * i) as PdfInteger).GetValue(), offset, count);
            offset += count;
        }
        return data;
    }

    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        // The stream position is saved and restored so other readers of fileStream are not moved
        // by a byte-range read.
        long savedPosition = fileStream.Position;
        fileStream.Seek(position, SeekOrigin.Begin);
        int read = fileStream.Read(buffer, offset, count);
        fileStream.Seek(savedPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection, makes sure the catalog has a names dictionary, and attaches
    /// the new empty collection as its embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    public PdfBookmarkCollection CreateBookmarks()
    {
        // The catalog entry is pointed at the new collection, so any existing outline entry is
        // replaced.
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetItem(PdfNamedAction.b("", 2), new PdfReferenceHolder((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PrepareSave();
            // Incremental saving needs all four conditions: the security state matches the state
            // at load, an encrypted document's encryptor is unmodified, IncrementalUpdate is on,
            // and the header version equals FileStructure.Version.
            if (Security.Enabled == isEncrypted && (!isEncrypted || !Security.Encryptor.IsModified()) && FileStructure.IncrementalUpdate && GetFileVersion(parsing: false) == FileStructure.Version)
            {
                CopyOriginal(writer);
                SaveDocument(writer);
            }
            else
            {
                // A full rewrite uses a fresh cross table built from the current stream and
                // encryption dictionary.
                PdfCrossTable crossTable = CrossTable;
                SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
                CrossTable.SetDocument(this);
                try
                {
                    SaveDocument(writer);
                }
                finally
                {
                    // The original cross table is restored even when saving throws, so the
                    // document stays usable.
                    SetCrossTable(crossTable);
                }
            }
        }
    }

    internal override void AddFields(PdfDocumentBase pdfDocument, PdfPageBase page, List<PdfField> fields)
    {
        // A form is created first when there are fields to add, and each field is then inserted
        // for the same page in list order.
        if (fields.Count > 0 && Form == null)
        {
            EnsureForm();
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField item = fields[i];
            Form.Fields.Insert(item, page);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase sourceDocument, PdfPageBase page, List<PdfArray> pagesPath)
    {
        return Pages.Clone(sourceDocument, page, pagesPath);
    }

    public override PdfDocumentInformation GetDocumentInformation()
    {
        // Normally already set by InitializeDocumentInformation during parsing. When the trailer
        // has no info dictionary the base class supplies one, and the result is cached.
        if (documentInformation == null)
        {
            PdfDictionary trailer = CrossTable.GetTrailer();
            PdfDictionary info = PdfCrossTable.Dereference(trailer.GetValue(PdfNamedAction.b("", 17))) as PdfDictionary;
            if (info == null)
            {
                documentInformation = base.GetDocumentInformation();
            }
            else
            {
                documentInformation = new PdfDocumentInformation(info, Catalog);
            }
        }
        return documentInformation;
    }

    internal override PdfForm GetForm()
    {
        // A form that is missing or not a PdfFormWidget leads to EnsureForm before Form is
        // returned.
        PdfFormWidget formWidget = Form as PdfFormWidget;
        if (formWidget == null)
        {
            EnsureForm();
        }
        return Form;
    }

    public override void Dispose()
    {
        // The finalizer is suppressed because the disposed flag already prevents a second run.
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    private void Dispose(bool disposing)
    {
        // The flag is set before any work, so a second call returns at once.
        if (disposed)
        {
            return;
        }
        disposed = true;
        // Page renderers are disposed only on an explicit Dispose, not from the finalizer.
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase pdfPageBase = Pages[i];
                PdfPageRender render = pdfPageBase.RenderPage;
                if (render != null)
                {
                    render.Dispose();
                }
            }
        }
        // The stream is closed only when fullLoading is set; the fields below are cleared in every
        // case.
        if (fullLoading && fileStream != null)
        {
            fileStream.Close();
            fileStream.Dispose();
        }
        fileStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    public override void Close(bool closeFile)
    {
        // Sections are cleared before the base close and the instance is then disposed.
        // doInitializePermissions calls this with true when the password check fails during
        // construction.
        m_sections = null;
        base.Close(closeFile);
        Dispose();
    }

    public override object Clone()
    {
        // Shallow copy: the clone shares fileStream, the cross table and the cached form,
        // bookmarks and attachments with the original.
        return MemberwiseClone();
    }

    internal void RebuildPageNumbers()
    {
        // Rebuilds the page-label number array under the label dictionary, creating that
        // dictionary in the catalog when it is absent.
        PdfDictionary pageLabels = Catalog.GetValue(PdfNamedAction.b("", 4)) as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.SetProperty(PdfNamedAction.b("", 4), pageLabels);
        }
        PdfArray numbers = new PdfArray();
        pageLabels.SetProperty(PdfNamedAction.b("", 4), numbers);
        IPdfPrimitive pagesEntry = Catalog.GetValue(PdfNamedAction.b("", 4));
        PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.GetValue(PdfNamedAction.b("", 4)) as PdfArray;
        int startIndex = 0;
        // Each kid of the page tree root adds a start index followed by its label. Kids holding 3
        // and 2 pages give [0, label0, 3, label1]; a null label becomes a default PdfPageNumber.
        for (int i = 0; i < kids.GetCount(); i++)
        {
            PdfPageNumber pdfPageNumber = pageNumbers[i];
            if (pdfPageNumber == null)
            {
                pdfPageNumber = new PdfPageNumber();
            }
            numbers.Add(new PdfInteger(startIndex));
            PdfReferenceHolder kidReference = kids.GetElement(i) as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.GetValue(PdfNamedAction.b("", 4)) as PdfArray;
            startIndex += kidPages.GetCount();
            numbers.Add(((IPdfWrapper)pdfPageNumber).GetElement());
        }
    }

    internal override bool IsEncrypted()
    {
        return isEncrypted;
    }

    private void ParseDocument(Stream res)
    {
        // The stream must be readable and seekable, because the cross table and the signature
        // helpers seek within it.
        if (!res.CanRead)
        {
            throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }
        if (!res.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }
        fileStream = res;
        PdfMainObjectCollection objects = new PdfMainObjectCollection();
        SetObjects(objects);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(res, this);
        // An invalid cross-reference section is replaced by object offsets that PdfSecurityHandler
        // finds by parsing the stream.
        if (!crossTable.GetCrossReference().IsValid)
        {
            PdfSecurityHandler handler = new PdfSecurityHandler(res, crossTable.GetCrossReference());
            Dictionary<long, PdfObjectParser.ObjectInfo> objectOffsets = handler.ParseObjects();
            crossTable.GetCrossReference().SetObjects(objectOffsets, crossTable);
        }
        // Order matters: the cross table must be set before permissions are read, and the
        // encryptor is installed on it before the catalog and document information are
        // initialised. InitializeDocumentInformation also reads Catalog and isEncrypted.
        SetCrossTable(crossTable);
        isEncrypted = doInitializePermissions();
        SetCatalog(InitializeCatalog());
        InitializeDocumentInformation();
        InitializeFileVersion();
        InitializeFileStructure();
    }

    private void InitializeFileStructure()
    {
        // TaggedPdf is set only when the dictionary and its boolean entry exist; otherwise
        // FileStructure keeps its current value.
        PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetValue(PdfNamedAction.b("", 3)) as PdfDictionary;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 3)))
        {
            PdfBoolean marked = markInfo.GetValue(PdfNamedAction.b("", 3)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    private void InitializeFileVersion()
    {
        FileStructure.Version = GetFileVersion(parsing: true);
    }

    private PdfVersion GetFileVersion(bool parsing)
    {
        // Defaults to Version1_5 and reads from position 0 of fileStream.
        PdfVersion result = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(fileStream);
        reader.SetPosition(0L);
        string text = reader.ReadLine();
        // The first line only has to start with the expected prefix; the version is taken from the
        // second line. Any text not listed in the switch keeps Version1_5.
        if (!text.StartsWith(PdfNamedAction.b("", 11)))
        {
            return result;
        }
        text = reader.ReadLine();
        if (text == null)
        {
            return result;
        }
        switch (text)
        {
            case "%PDF-1.0":
                result = PdfVersion.Version1_0;
                break;
            case "%PDF-1.1":
                result = PdfVersion.Version1_1;
                break;
            case "%PDF-1.2":
                result = PdfVersion.Version1_2;
                // A 1.2 header turns off incremental updates only while parsing; Save calls this
                // with parsing false, so it leaves the flag unchanged.
                if (parsing)
                {
                    FileStructure.IncrementalUpdate = false;
                }
                break;
            case "%PDF-1.3":
                result = PdfVersion.Version1_3;
                break;
            case "%PDF-1.4":
                result = PdfVersion.Version1_4;
                break;
            case "%PDF-1.5":
                result = PdfVersion.Version1_5;
                break;
            case "%PDF-1.6":
                result = PdfVersion.Version1_6;
                break;
            case "%PDF-1.7":
                result = PdfVersion.Version1_7;
                break;
        }
        return result;
    }

    private PdfCatalog InitializeCatalog()
    {
        // Wraps the raw catalog dictionary and swaps the wrapper into the object collection, so
        // later lookups of that object return the PdfCatalog.
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
        PdfObjects.ReplaceObject(CrossTable.GetDocumentCatalog(), catalog);
        InspectCatalog(catalog);
        return catalog;
    }

    /// <summary>
    /// Sets the dirty flag when the catalog entry, whether a reference or an inline dictionary,
    /// contains either of the checked keys.
    /// </summary>
    private void InspectCatalog(PdfDictionary catalog)
    {
        if (catalog.ContainsKey(PdfNamedAction.b("", 16)))
        {
            if (catalog.GetValue(PdfNamedAction.b("", 16)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog.GetValue(PdfNamedAction.b("", 16)) as PdfReferenceHolder;
                PdfDictionary entry = holder.GetObject() as PdfDictionary;
                if (entry != null && (entry.ContainsKey(PdfNamedAction.b("", 16)) || entry.ContainsKey(PdfNamedAction.b("", 16))))
                {
                    SetDirtyFlag(true);
                }
            }
            else if (catalog.GetValue(PdfNamedAction.b("", 16)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.GetValue(PdfNamedAction.b("", 16)) as PdfDictionary;
                if (entry.ContainsKey(PdfNamedAction.b("", 16)) || entry.ContainsKey(PdfNamedAction.b("", 16)))
                {
                    SetDirtyFlag(true);
                }
            }
        }
        // The second check runs only when the first did not set the flag and the catalog has its
        // entry.
        if (GetDirtyFlag() || !catalog.ContainsKey(PdfNamedAction.b("", 16)))
        {
            return;
        }
        if (catalog.GetValue(PdfNamedAction.b("", 16)) is PdfReferenceHolder)
        {
            PdfReferenceHolder holder = catalog.GetValue(PdfNamedAction.b("", 16)) as PdfReferenceHolder;
            PdfDictionary entry = holder.GetObject() as PdfDictionary;
            if (entry != null && (entry.ContainsKey(PdfNamedAction.b("", 16)) || entry.ContainsKey(PdfNamedAction.b("", 16))))
            {
                SetDirtyFlag(true);
            }
        }
        else if (catalog.GetValue(PdfNamedAction.b("", 16)) is PdfDictionary)
        {
            PdfDictionary entry = catalog.GetValue(PdfNamedAction.b("", 16)) as PdfDictionary;
            if (entry.ContainsKey(PdfNamedAction.b("", 16)) || entry.ContainsKey(PdfNamedAction.b("", 16)))
            {
                SetDirtyFlag(true);
            }
        }
    }

    private void InitializeDocumentInformation()
    {
        PdfDictionary info = null;
        // A trailer info entry that is not a reference is wrapped in a PdfReferenceHolder before
        // dereferencing; any other result leaves info null.
        IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", 5));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReferenceHolder)
            {
                info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReferenceHolder holder = new PdfReferenceHolder(infoEntry);
                info = PdfCrossTable.Dereference(holder) as PdfDictionary;
            }
        }
        // For encrypted documents with XMP metadata, each existing info entry is overwritten by
        // the XMP value when that value is non-empty and differs.
        if (info != null && isEncrypted && Catalog.GetMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetMetadata();
            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.PDFSchema != null && metadata.PDFSchema.GetProducer() != string.Empty && metadata.PDFSchema.GetProducer() != (info.GetValue(PdfNamedAction.b("", 5)) as PdfString).GetValue())
            {
                info.SetProperty(PdfNamedAction.b("", 5), new PdfString(metadata.PDFSchema.GetProducer()));
            }
            // Only the first title item is compared and copied.
            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.DublinCoreSchema.GetTitle().GetItems() != null && metadata.DublinCoreSchema.GetTitle().GetItems()[0] != string.Empty && metadata.DublinCoreSchema.GetTitle().GetItems()[0] != (info.GetValue(PdfNamedAction.b("", 5)) as PdfString).GetValue())
            {
                info.SetProperty(PdfNamedAction.b("", 5), new PdfString(metadata.DublinCoreSchema.GetTitle().GetItems()[0]));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty && metadata.DublinCoreSchema.GetCreator().GetText() != (info.GetValue(PdfNamedAction.b("", 5)) as PdfString).GetValue())
            {
                info.SetProperty(PdfNamedAction.b("", 5), new PdfString(metadata.DublinCoreSchema.GetCreator().GetText()));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreatorTool() != string.Empty && metadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfNamedAction.b("", 5)) as PdfString).GetValue())
            {
                info.SetProperty(PdfNamedAction.b("", 5), new PdfString(metadata.BasicSchema.GetCreatorTool()));
            }
            // Dates are compared through their default ToString text but written back with an
            // explicit format.
            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfNamedAction.b("", 5)) as PdfString).GetValue())
            {
                info.SetProperty(PdfNamedAction.b("", 5), new PdfString(metadata.BasicSchema.GetCreateDate().ToString(PdfNamedAction.b("", 5))));
            }
            if (info.ContainsKey(PdfNamedAction.b("", 5)) && metadata.BasicSchema != null && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfNamedAction.b("", 5)) as PdfString).GetValue())
            {
                info.SetProperty(PdfNamedAction.b("", 5), new PdfString(metadata.BasicSchema.GetModifyDate().ToString(PdfNamedAction.b("", 5))));
            }
        }
        // The wrapper's element replaces the raw info dictionary in the object collection, so
        // saving writes the wrapped dictionary.
        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ReplaceObject(info, ((IPdfWrapper)documentInformation).GetElement());
        }
    }

    private bool doInitializePermissions()
    {
        // Returns true only when the cross table has an encryption dictionary and the password
        // check succeeds; a failed check closes the document and throws.
        bool result = false;
        PdfDictionary trailer = CrossTable.GetTrailer();
        PdfDictionary encryptDictionary = CrossTable.GetEncryptionDictionary();
        if (encryptDictionary != null)
        {
            if (decryptPassword == null)
            {
                decryptPassword = string.Empty;
            }
            // An encrypted document without the trailer identifier array throws, and the first
            // identifier serves as the document id for the password check.
            IPdfPrimitive identifiers = trailer.GetValue(PdfNamedAction.b("", 2));
            if (identifiers == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 2));
            }
            PdfArray identifierArray = identifiers as PdfArray;
            PdfString documentId = identifierArray.GetElement(0) as PdfString;
            result = true;
            PdfEncryptor encryptor = new PdfEncryptor();
            // The optional boolean flag is applied before the rest of the dictionary is read into
            // the encryptor.
            if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 2)))
            {
                encryptor.SetEncryptMetadata((encryptDictionary.GetValue(PdfNamedAction.b("", 2)) as PdfBoolean).GetValue());
            }
            encryptor.ReadFromDictionary(encryptDictionary);
            if (!encryptor.CheckPassword(decryptPassword, documentId))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("", 2));
            }
            // After a successful check the encryption dictionary is marked unencrypted, and the
            // encryptor is shared by the new PdfSecurity and the cross table.
            encryptDictionary.SetEncrypted(false);
            PdfSecurity pdfSecurity = new PdfSecurity();
            pdfSecurity.Encryptor = encryptor;
            SetSecurity(pdfSecurity);
            CrossTable.SetEncryptor(encryptor);
        }
        return result;
    }

    private PdfDictionary GetAcroFormDictionary()
    {
        // Returns the dereferenced catalog form entry as a dictionary, or null when it is missing
        // or not a dictionary; LoadForm uses null to decide between creating and wrapping a form.
        PdfCatalog catalog = Catalog;
        PdfDictionary acroForm = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 13))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.b("", 13)))
        {
            fields = acroForm.GetValue(PdfNamedAction.b("", 13)) as PdfArray;
        }
        if (catalog.ContainsKey(PdfNamedAction.b("", 13)) && fields.GetCount() == 0)
        {
            acroForm = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 13))) as PdfDictionary;
        }
        return acroForm;
    }

    private PdfDictionary GetEmbeddedFilesDictionary()
    {
        PdfCatalog catalog = Catalog;
        // Null when the catalog entry is missing or does not dereference to a dictionary, which
        // makes GetAttachments create a new collection.
        return PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 4))) as PdfDictionary;
    }

    private void SaveDocument(PdfWriter writer)
    {
        // Page labels are rebuilt before the cross table is saved so the new array is written with
        // it; the trailer is built last from the writer.
        writer.SetDocument(this);
        if (hasPageNumbers)
        {
            RebuildPageNumbers();
        }
        CrossTable.Save(writer);
        PdfTrailer trailer = new PdfTrailer(writer);
        SetTrailer(trailer);
    }

    private void CopyOriginal(PdfWriter writer)
    {
        // Writes the whole in-memory copy from position 0, so the incremental update in Save lands
        // after the unchanged original bytes.
        long length = fileStream.Length;
        byte[] array = new byte[length];
        fileStream.Position = 0L;
        fileStream.Read(array, 0, (int)length);
        writer.Write(array);
    }

    private Stream CreateRenderedFileStream(Stream source)
    {
        // Copies the whole source from position 0 and drops trailing zero bytes. For example,
        // bytes ending in 0x0A, 0x00, 0x00 are cut after the 0x0A; the returned MemoryStream is
        // left positioned at its end.
        byte[] data = new byte[source.Length];
        source.Position = 0L;
        source.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }
        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
