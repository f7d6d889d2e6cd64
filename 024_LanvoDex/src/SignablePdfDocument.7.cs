/*
 * Loads a PDF from a file path, a byte array or a stream into a private memory copy with trailing
 * zero bytes removed. From that copy it builds the object resolver, the catalog, the encryption
 * settings, the document information and the version. It then exposes the form, bookmarks,
 * attachments and page labels, each created lazily on first access. Signatures are found among the
 * form's signature fields and checked by re-reading their signed byte ranges from the loaded copy.
 * Saving either appends to the original bytes or rewrites the whole document through a temporary
 * resolver. Load must finish before any member that reads Catalog or CrossTable is used.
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

partial class SignablePdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Static cache that maps header version strings to indexes 0 to 7, which ReadVersion turns
    /// into PdfVersion values. The first ReadVersion call on any instance builds it, and every
    /// instance shares it afterwards.
    /// </summary>
    private static Dictionary<string, int> versionKeys;

    /// <summary>
    /// Backing flag is readOnlyFlag. During Load, CheckReadOnlyEntries sets it to true when the
    /// catalog holds one of the entries it looks for; nothing shown here resets it.
    /// </summary>
    internal bool IsReadOnly
    {
        get
        {
            return readOnlyFlag;
        }
        set
        {
            readOnlyFlag = value;
        }
    }

    /// <summary>
    /// The getter and the setter use different storage. The setter appends to pageNumbers and never
    /// changes pageNumber, so reading this property back does not return the value just set.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            // WriteDocument checks this flag, and WritePageNumbers rebuilds the catalog's page
            // label entries only when it is set.
            pageNumbersDirty = true;
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }
            pageNumbers.Add(value);
        }
    }

    /// <summary>
    /// Only records the password. Decryption in CheckEncryption uses ownerPassword, which the
    /// password constructors fill in before Load runs.
    /// </summary>
    internal string UserPassword
    {
        get
        {
            return userPassword;
        }
        set
        {
            userPassword = value;
        }
    }

    /// <summary>
    /// Built once. When the catalog resolves to a names dictionary, the collection wraps it and
    /// registers with the catalog. Otherwise CreateAttachments makes an empty collection and
    /// attaches it to the catalog, and it assigns the field itself.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (attachments == null)
            {
                PdfDictionaryNode catalogAttachmentCollection = GetNamesDictionary();
                if (catalogAttachmentCollection != null)
                {
                    attachments = new PdfAttachmentCollection(catalogAttachmentCollection, CrossTable);
                    Catalog.Register(attachments);
                    return attachments;
                }
                CreateAttachments();
            }

            return attachments;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept. The setter stores RGB for any other value, and the
    /// getter also reports RGB if the field holds anything else.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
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
                return;
            }

            colorSpace = PdfColorSpace.RGB;
        }
    }

    /// <summary>
    /// Read by the Form getter. When the catalog has no form dictionary and this is true, an empty
    /// form is created and linked from the catalog instead of searching the page annotations.
    /// </summary>
    public bool FieldsLocked
    {
        get
        {
            return fieldsLocked;
        }
        set
        {
            fieldsLocked = value;
        }
    }

    /// <summary>
    /// Tries three sources in order: the catalog's form dictionary, an empty catalog-linked form
    /// when FieldsLocked is set, then a single scan of page annotations. The getter can still
    /// return null when none of these produces a form.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            if (formWidget == null)
            {
                PdfDictionaryNode acroForm = GetAcroFormDictionary();
                if (acroForm != null)
                {
                    formWidget = new PdfFormWidget(acroForm, CrossTable);
                    Catalog.Register(formWidget);
                    // When annotations are not deferred, each page widget parses its annotations
                    // as soon as the form is wrapped, so field widgets are available to the
                    // callers that read Form.
                    if (!PdfPageBase.DeferAnnotations)
                    {
                        // The pages walked are those of the document held by the form's cross
                        // table, cast to SignablePdfDocument, rather than this instance's own
                        // Pages.
                        SignablePdfDocument document = formWidget.CrossTable.GetDocument() as SignablePdfDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            PdfPageWidget pageWidget = document.Pages[i] as PdfPageWidget;
                            if (pageWidget != null)
                            {
                                pageWidget.ParseAnnotations();
                            }
                        }
                    }
                }
                else if (FieldsLocked)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    Catalog.SetProperty(PdfNamedAction.GetString("\u00b6h?t", 0), new PdfReferenceNode((PdfObjectWrapper)formWidget));
                    Catalog.Register(formWidget);
                }

                // formCreated makes the annotation scan run at most once. If it finds no field,
                // later calls skip the scan and return null.
                if (formWidget == null && !formCreated)
                {
                    formCreated = true;
                    LoadFormFromAnnotations();
                }
            }

            return formWidget;
        }
    }

    /// <summary>
    /// Builds a form from terminal annotations when the catalog has none. A scratch form turns each
    /// annotation dictionary into a field; when a field comes back, formWidget is created and
    /// registered on the first hit, then it receives the dictionary and the field. When annotations
    /// are deferred it returns before scanning and leaves formWidget unchanged.
    /// </summary>
    private void LoadFormFromAnnotations()
    {
        PdfFormWidget pdfFormWidget = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.DeferAnnotations)
        {
            return;
        }

        for (int i = 0; i < Pages.Count; i++)
        {
            // Only PdfPageWidget pages carry TerminalAnnotation, so other page types are skipped.
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }
            PdfPageWidget pdfPageWidget = Pages[i] as PdfPageWidget;
            foreach (PdfDictionaryNode current in pdfPageWidget.TerminalAnnotation)
            {
                field = pdfFormWidget.FieldsWidget.AddField(current);
                // Annotations that the scratch form cannot turn into a field are ignored, so pages
                // with no field annotations add nothing.
                if (field == null)
                {
                    continue;
                }

                if (formWidget == null)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    Catalog.Register(formWidget);
                }

                formWidget.TerminalFields.Add(current);
                formWidget.FieldsWidget.AddField(field);
            }
        }
    }

    /// <summary>
    /// When the catalog has the outline entry, its target dictionary is resolved and read into a
    /// collection. Otherwise CreateBookmarks makes an empty collection and links it from the
    /// catalog. Either way the collection is cached.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            if (bookmarks == null)
            {
                string rootKey = PdfNamedAction.GetString("\u00b6h?t", 0);
                if (Catalog.ContainsKey(rootKey))
                {
                    PdfDictionaryNode root = PdfObjectResolver.Resolve(Catalog.Get(rootKey)) as PdfDictionaryNode;
                    bookmarks = new PdfBookmarkCollection(root, CrossTable);
                    bookmarks.ReadBookmarks();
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
    /// Created on first access and bound to this document; later calls return the same collection.
    /// </summary>
    internal PdfPageLabelCollection PageLabels
    {
        get
        {
            if (pageLabels == null)
            {
                pageLabels = new PdfPageLabelCollection(this);
            }

            return pageLabels;
        }
    }

    /// <summary>
    /// A stored level other than None is returned without any detection. Otherwise the output
    /// intents are checked first and the XMP metadata second. If detection finds nothing, the
    /// stored value goes back to None, so the next read detects again.
    /// </summary>
    public override PdfConformanceLevel Conformance
    {
        get
        {
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }

            PdfArrayNode outputIntents = Catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 3)) as PdfArrayNode;
            if (outputIntents != null)
            {
                // Entries that are not dictionaries are skipped. The first intent whose subtype
                // matches ends the loop with either Pdf_A1B or, when the information dictionary
                // also holds a matching string, Pdf_X1A2001.
                for (int i = 0; i < outputIntents.GetCount(); i++)
                {
                    PdfDictionaryNode intent = outputIntents.GetItem(i) as PdfDictionaryNode;
                    if (intent == null)
                    {
                        continue;
                    }

                    PdfNameNode subtype = intent.Get(PdfNamedAction.GetString("\u00b6h?t", 3)) as PdfNameNode;
                    if (subtype.GetName() == PdfNamedAction.GetString("\u00b6h?t", 3))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subtype.GetName() == PdfNamedAction.GetString("\u00b6h?t", 3) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 3)))
                    {
                        PdfStringNode entry = DocumentInformation.Dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 3)) as PdfStringNode;
                        if (entry.GetText() == PdfNamedAction.GetString("\u00b6h?t", 3))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // XMP is consulted when there is no output intent array, or when the intents gave
            // Pdf_A1B. A Pdf_A1B found only in the intents is therefore kept only if the XMP also
            // matches. A Pdf_X1A2001 result skips this block and is returned directly.
            if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                string text = PdfNamedAction.GetString("\u00b6h?t", 3);
                string text2 = PdfNamedAction.GetString("\u00b6h?t", 3);
                XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
                bool flag = false;
                // Walks two levels below the xmpmeta element. A child matches either through two
                // attributes or, when its inner XML contains the marker text, through two child
                // elements.
                foreach (XmlNode xmlNode in xmpmeta.ChildNodes)
                {
                    foreach (XmlNode childNode in xmlNode.ChildNodes)
                    {
                        XmlAttribute attribute = childNode.Attributes[text];
                        XmlAttribute xmlAttribute = childNode.Attributes[text2];
                        if (attribute != null && xmlAttribute != null && attribute.Value == PdfNamedAction.GetString("\u00b6h?t", 3) && xmlAttribute.Value == PdfNamedAction.GetString("\u00b6h?t", 3))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }

                        // Children whose inner XML lacks the marker are skipped before their child
                        // elements are read.
                        if (!childNode.InnerXml.Contains(PdfNamedAction.GetString("\u00b6h?t", 3)))
                        {
                            continue;
                        }

                        if (childNode[text] != null && childNode[text].InnerText == PdfNamedAction.GetString("\u00b6h?t", 3) && childNode[text2] != null && childNode[text2].InnerText == PdfNamedAction.GetString("\u00b6h?t", 3))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }

                        if (childNode[text] != null && childNode[text].InnerText == PdfNamedAction.GetString("\u00b6h?t", 3) && childNode[text2] != null && childNode[text2].InnerText == PdfNamedAction.GetString("\u00b6h?t", 3))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                            flag = true;
                            break;
                        }
                    }

                    // The inner loop's break only leaves the child loop; flag carries the match
                    // out of the outer loop as well.
                    if (flag)
                    {
                        break;
                    }
                }

                if (flag)
                {
                    return conformanceLevel;
                }

                // No XMP match resets the level to None, including a Pdf_A1B that was tentatively
                // set from the output intents.
                conformanceLevel = PdfConformanceLevel.None;
            }

            return conformanceLevel;
        }
        // A value set here is returned as stored, unless it is None, in which case the getter runs
        // detection again.
        set
        {
            conformanceLevel = value;
        }
    }

    /// <summary>
    /// Opens the file and chains with bDispose true, so the file stream is disposed once its bytes
    /// are copied. canSave and filePath are set after the chained constructor has loaded the
    /// document; SaveChanges uses filePath to write back.
    /// </summary>
    public SignablePdfDocument(string sFileName)
        : this(OpenFileStream(sFileName), bDispose: true)
    {
        canSave = true;
        filePath = sFileName;
    }

    /// <summary>
    /// Chains to the public stream-and-password constructor, which stores the password as
    /// ownerPassword for decryption. It also keeps the path for SaveChanges.
    /// </summary>
    public SignablePdfDocument(string fileName, string password)
        : this(OpenFileStream(fileName), password)
    {
        canSave = true;
        UserPassword = password;
        filePath = fileName;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream, copied and then disposed. The loaded document works
    /// on its own trimmed copy.
    /// </summary>
    public SignablePdfDocument(byte[] data)
        : this(CreateMemoryStream(data), bDispose: true)
    {
        canSave = true;
    }

    /// <summary>
    /// Same as the path-and-password constructor but with no filePath, so SaveChanges does not
    /// write to any file.
    /// </summary>
    public SignablePdfDocument(byte[] bytes, string password)
        : this(CreateMemoryStream(bytes), password)
    {
        UserPassword = password;
        canSave = true;
    }

    /// <summary>
    /// The source is fully copied before it is disposed, so Load only ever reads the copy and the
    /// source may be closed right after. A null stream throws ArgumentNullException before anything
    /// is loaded.
    /// </summary>
    internal SignablePdfDocument(Stream ioStream, bool bDispose)
    {
        memoryBuffer = new MemoryStream();
        if (ioStream != null)
        {
            Stream stream = CopyWithoutTrailingZeros(ioStream);
            if (bDispose)
            {
                ioStream.Dispose();
            }

            Load(stream);
            return;
        }

        throw new ArgumentNullException(PdfNamedAction.GetString("\u00b6h?t", 9));
    }

    /// <summary>
    /// ownerPassword must be set before Load, because CheckEncryption reads it while the document
    /// is loading.
    /// </summary>
    internal SignablePdfDocument(Stream ioStream, string password, bool bDispose)
    {
        memoryBuffer = new MemoryStream();
        if (ioStream != null)
        {
            Stream stream = CopyWithoutTrailingZeros(ioStream);
            if (bDispose)
            {
                ioStream.Dispose();
            }

            ownerPassword = password;
            Load(stream);
            return;
        }

        throw new ArgumentNullException(PdfNamedAction.GetString("\u00b6h?t", 18));
    }

    /// <summary>
    /// The caller keeps ownership of ioStream: it is copied but never disposed here. canSave is
    /// set, so Dispose closes the loaded copy.
    /// </summary>
    public SignablePdfDocument(Stream ioStream)
    {
        memoryBuffer = new MemoryStream();
        if (ioStream != null)
        {
            Stream stream = CopyWithoutTrailingZeros(ioStream);
            Load(stream);
            canSave = true;
            return;
        }

        throw new ArgumentNullException(PdfNamedAction.GetString("\u00b6h?t", 7));
    }

    /// <summary>
    /// Both arguments are checked before any copying. canSave is left unset, so Dispose does not
    /// close the loaded copy for documents opened this way.
    /// </summary>
    public SignablePdfDocument(Stream ioStream, string password)
    {
        memoryBuffer = new MemoryStream();
        if (ioStream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("\u00b6h?t", 4));
        }

        if (password == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("\u00b6h?t", 4));
        }

        ownerPassword = password;
        Stream stream = CopyWithoutTrailingZeros(ioStream);
        Load(stream);
    }

    /// <summary>
    /// Runs Dispose(false), which skips disposing page renders and only closes the stream and
    /// clears references.
    /// </summary>
    ~SignablePdfDocument()
    {
        Dispose(false);
    }

    /// <summary>
    /// A missing file throws ArgumentException and a null name throws ArgumentNullException. A file
    /// with the ReadOnly attribute is opened with OpenRead. Other files are first opened for
    /// reading with read sharing, and on IOException the method retries with OpenRead.
    /// </summary>
    private static Stream OpenFileStream(string fileName)
    {
        if (fileName != null)
        {
            if (!File.Exists(fileName))
            {
                throw new ArgumentException(PdfNamedAction.GetString("\u00b6h?t", 7), PdfNamedAction.GetString("\u00b6h?t", 7));
            }

            FileInfo fileInfo = new FileInfo(fileName);
            bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
            if (!flag)
            {
                try
                {
                    return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (IOException)
                {
                    return fileInfo.OpenRead();
                }
            }

            return fileInfo.OpenRead();
        }

        throw new ArgumentNullException(PdfNamedAction.GetString("\u00b6h?t", 7));
    }

    /// <summary>
    /// A null array throws ArgumentNullException. Otherwise the array is wrapped, not copied; the
    /// copy is made later by CopyWithoutTrailingZeros.
    /// </summary>
    private static Stream CreateMemoryStream(byte[] data)
    {
        if (data != null)
        {
            return new MemoryStream(data);
        }

        throw new ArgumentNullException(PdfNamedAction.GetString("\u00b6h?t", 15));
    }

    /// <summary>
    /// Rewinds documentStream and throws PdfException if it cannot be written. Then it either saves
    /// incrementally into documentStream itself, or saves the full document into memoryBuffer and,
    /// when a file path is known, copies documentStream's bytes into that file.
    /// </summary>
    public void SaveChanges()
    {
        documentStream.Position = 0L;
        if (!documentStream.CanWrite)
        {
            throw new PdfException(PdfNamedAction.GetString("\u00b6h?t", 19));
        }

        using (PdfWriter writer = new PdfWriter(documentStream))
        {
            // Incremental saving needs all of these: the security state matches what was loaded,
            // the encryptor is unchanged if the file was encrypted,
            // FileStructure.IncrementalUpdate is on, and the stream is writable.
            if (Security.Enabled == isEncrypted && (!isEncrypted || !Security.Encryptor.IsModified()) && FileStructure.IncrementalUpdate && documentStream.CanWrite)
            {
                writer.SetPosition(0L);
                Save(documentStream);
                return;
            }

            Save(memoryBuffer);
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    // The length is cast to int and read with one Read call into an array of that
                    // size, so the copy assumes the content fits an int-sized buffer.
                    int num = (int)documentStream.Length;
                    documentStream.Position = 0L;
                    byte[] array = new byte[num];
                    documentStream.Read(array, 0, num);
                    fileStream.Write(array, 0, num);
                    fileStream.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Creates an empty form only when none exists yet, links it from the catalog by reference and
    /// registers it; when a form is already present it does nothing.
    /// </summary>
    public void EnsureForm()
    {
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetProperty(PdfNamedAction.GetString("\u00b6h?t", 14), new PdfReferenceNode((PdfObjectWrapper)formWidget));
            Catalog.Register(formWidget);
        }
    }

    /// <summary>
    /// Checks a named signature. Null or empty names throw ArgumentException; a form with no fields
    /// or an unknown name throws ApplicationException. A missing signature dictionary returns
    /// false, and a failed cryptographic check returns false. The result is true only when the
    /// signature verifies and the last byte range ends exactly at the stream's length.
    /// </summary>
    internal override bool VerifySignature(string field)
    {
        if (field == null || field == "")
        {
            throw new ArgumentException(PdfNamedAction.GetString("\u00b6h?t", 0));
        }

        PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
        if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.GetString("\u00b6h?t", 0));
        }

        PdfSignatureFieldWidget pdfSignatureFieldWidget = FindSignatureField(pdfFormWidget, field);
        if (pdfSignatureFieldWidget == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.GetString("\u00b6h?t", 0), field));
        }

        PdfDictionaryNode dictionary = pdfSignatureFieldWidget.Dictionary;
        // Every exception inside this block, including bad casts and out-of-range byte ranges from
        // ReadSignedBytes, is rethrown as ArgumentException carrying the field name.
        try
        {
            PdfDictionaryNode signatureDictionary;
            // The signature value can be stored as a reference or directly in the field
            // dictionary; both forms are handled.
            if (dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 0)) is PdfReferenceNode)
            {
                signatureDictionary = (dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 0)) as PdfReferenceNode).GetTarget() as PdfDictionaryNode;
            }
            else
            {
                signatureDictionary = dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 0)) as PdfDictionaryNode;
            }

            if (signatureDictionary == null)
            {
                return false;
            }

            PdfArrayNode byteRange = signatureDictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 0)) as PdfArrayNode;
            byte[] array = ReadSignedBytes(byteRange);
            bool result = PdfSignatureHelper.Create(signatureDictionary).Verify(array);
            if (!result)
            {
                return result;
            }

            // The last two ByteRange entries are read as the start and length of the final range.
            // For example, [0 840 960 240] gives 960 + 240 = 1200, so the stream must be exactly
            // 1200 bytes long. A range with fewer than two entries leaves 0, which fails unless
            // the stream is empty.
            int num3 = 0;
            if (byteRange.GetCount() >= 2)
            {
                int num = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfIntegerNode).GetValue();
                int num2 = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfIntegerNode).GetValue();
                num3 = num + num2;
            }

            if (num3 != documentStream.Length)
            {
                return false;
            }

            return result;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.GetString("\u00b6h?t", 0), field));
        }
    }

    /// <summary>
    /// Simply the negation of VerifySignature, so its exceptions reach the caller unchanged.
    /// </summary>
    internal bool IsSignatureInvalid(string field)
    {
        return !VerifySignature(field);
    }

    /// <summary>
    /// Returns the first signature field in form order whose Signature.SignatureName equals sigName
    /// or whose dictionary string entry equals it, or null when none does. Fields that are not
    /// PdfSignatureFieldWidget are skipped.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget _form, string sigName)
    {
        PdfSignatureFieldWidget result = null;
        for (int i = 0; i < _form.FieldsWidget.Count; i++)
        {
            result = _form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (result == null)
            {
                continue;
            }

            PdfDictionaryNode dictionary = result.Dictionary;
            if (result.Signature != null && result.Signature.SignatureName == sigName)
            {
                return result;
            }

            if (dictionary != null && dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 6)) != null && (dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 6)) as PdfStringNode).GetText() == sigName)
            {
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// True when a signature field holds a reference array with an entry whose string matches the
    /// marker, or when the catalog's resolved dictionary contains the entry it looks for. An
    /// existing form with no fields throws ApplicationException.
    /// </summary>
    internal bool HasSignatureReference()
    {
        PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
        if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.GetString("\u00b6h?t", 15));
        }

        for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (pdfSignatureFieldWidget == null)
            {
                continue;
            }

            PdfDictionaryNode dictionary = pdfSignatureFieldWidget.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 15)))
            {
                continue;
            }

            PdfArrayNode references = PdfObjectResolver.Resolve(dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 15))) as PdfArrayNode;
            // Each element of the resolved array is treated as a dictionary, and its entry is
            // resolved before its text is compared.
            foreach (PdfDictionaryNode current in references)
            {
                if (current.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 15)) && (PdfObjectResolver.Resolve(current.Get(PdfNamedAction.GetString("\u00b6h?t", 15))) as PdfStringNode).GetText() == PdfNamedAction.GetString("\u00b6h?t", 15))
                {
                    return true;
                }
            }
        }

        PdfDictionaryNode permissions = PdfObjectResolver.Resolve(Catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 15))) as PdfDictionaryNode;
        if (permissions == null || !permissions.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 15)))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Removes every signature field whose reference array has a matching entry from the form, then
    /// deletes the entry from the catalog dictionary if it is present. An existing form with no
    /// fields throws ApplicationException.
    /// </summary>
    internal void RemoveSignatureReference()
    {
        PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
        if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.GetString("\u00b6h?t", 13));
        }

        for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (pdfSignatureFieldWidget == null)
            {
                continue;
            }

            PdfDictionaryNode dictionary = pdfSignatureFieldWidget.Dictionary;
            if (!dictionary.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 13)))
            {
                continue;
            }

            PdfArrayNode references = PdfObjectResolver.Resolve(dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 13))) as PdfArrayNode;
            foreach (PdfDictionaryNode current in references)
            {
                if (current.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 13)) && (PdfObjectResolver.Resolve(current.Get(PdfNamedAction.GetString("\u00b6h?t", 13))) as PdfStringNode).GetText() == PdfNamedAction.GetString("\u00b6h?t", 13))
                {
                    pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
                }
            }
        }

        PdfDictionaryNode permissions = PdfObjectResolver.Resolve(Catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 13))) as PdfDictionaryNode;
        if (!permissions.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 13)))
        {
            return;
        }

        permissions.Remove(PdfNamedAction.GetString("\u00b6h?t", 13));
    }

    /// <summary>
    /// Finds the field that matches by dictionary string or by SignatureName, and returns the field
    /// after it, cast to a signature field. That cast is null when the next field is of another
    /// type. The match itself is returned when it is the last field. With no match, the result is
    /// the cast of the last field examined.
    /// </summary>
    private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string name)
    {
        PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            pdfSignatureFieldWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (pdfSignatureFieldWidget == null)
            {
                continue;
            }

            PdfDictionaryNode dictionary = pdfSignatureFieldWidget.Dictionary;
            bool matches = dictionary != null && dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 15)) != null && (dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 15)) as PdfStringNode).GetText() == name;
            if (!matches && (pdfSignatureFieldWidget.Signature == null || pdfSignatureFieldWidget.Signature.SignatureName != name))
            {
                continue;
            }

            if (i == form.FieldsWidget.Count - 1)
            {
                return pdfSignatureFieldWidget;
            }

            return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
        }

        return pdfSignatureFieldWidget;
    }

    /// <summary>
    /// Returns null when no signature dictionary matches, when the entry read is a PdfNullNode, or
    /// when extraction throws, since every exception is swallowed here.
    /// </summary>
    internal byte[] GetSignatureData(string name)
    {
        PdfDictionaryNode signatureDictionary = GetSignatureDictionary(name);
        if (signatureDictionary != null)
        {
            try
            {
                PdfObjectBase entry = signatureDictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 14));
                if (entry is PdfNullNode)
                {
                    return null;
                }

                return PdfSignatureHelper.Create(signatureDictionary).ExtractData();
            }
            catch
            {
                return null;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null when no dictionary matches. A contents entry that is missing or is not a string
    /// throws ArgumentException that names the signature.
    /// </summary>
    internal byte[] GetSignatureContents(string name)
    {
        PdfDictionaryNode signatureDictionary = GetSignatureDictionary(name);
        if (signatureDictionary != null)
        {
            try
            {
                PdfStringNode contents = signatureDictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 10)) as PdfStringNode;
                return contents.GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.GetString("\u00b6h?t", 10), name));
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike FindSignatureField, this matches only on the string entry in the field dictionary,
    /// not on Signature.SignatureName. The signature dictionary may be a reference or a direct
    /// value. Empty names throw ArgumentException and a form with no fields throws
    /// ApplicationException.
    /// </summary>
    internal PdfDictionaryNode GetSignatureDictionary(string name)
    {
        if (name == null || name == "")
        {
            throw new ArgumentException(PdfNamedAction.GetString("\u00b6h?t", 18));
        }

        PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
        if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.GetString("\u00b6h?t", 18));
        }

        for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
        {
            if (!(pdfFormWidget.FieldsWidget[i] is PdfSignatureFieldWidget pdfSignatureFieldWidget))
            {
                continue;
            }

            PdfDictionaryNode dictionary = pdfSignatureFieldWidget.Dictionary;
            if (dictionary == null || dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 18)) == null || !((dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 18)) as PdfStringNode).GetText() == name))
            {
                continue;
            }

            if (dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 18)) is PdfReferenceNode)
            {
                return (dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 18)) as PdfReferenceNode).GetTarget() as PdfDictionaryNode;
            }

            return dictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 18)) as PdfDictionaryNode;
        }

        return null;
    }

    /// <summary>
    /// Runs in two passes. The first checks that each start and length pair is non-negative and
    /// inside the stream, and that the running total never exceeds the stream length. The second
    /// allocates the total and copies each range back to back. For example, [0 100 150 50] on a
    /// 200-byte stream gives 150 bytes: offsets 0 to 99, then 150 to 199. An odd trailing element
    /// is ignored by the halved count.
    /// </summary>
    private byte[] ReadSignedBytes(PdfArrayNode byteRange)
    {
        long streamLength = documentStream.Length;
        long total = 0L;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int start = (byteRange.GetItem(2 * i) as PdfIntegerNode).GetValue();
            int length = (byteRange.GetItem(2 * i + 1) as PdfIntegerNode).GetValue();
            if (start < 0 || length < 0 || (long)start + length > streamLength)
            {
                // These are ArgumentOutOfRangeException here; VerifySignature rewraps them as
                // ArgumentException.
                throw new ArgumentOutOfRangeException("byteRange");
            }

            total += length;
            if (total > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }
        }

        byte[] array = new byte[(int)total];
        int num = 0;
        for (int i = 0; i < byteRange.GetCount() / 2; i++)
        {
            int length = (byteRange.GetItem(2 * i + 1) as PdfIntegerNode).GetValue();
            ReadAt(array, (byteRange.GetItem(2 * i) as PdfIntegerNode).GetValue(), num, length);
            num += length;
        }

        return array;
    }

    /// <summary>
    /// Saves and restores documentStream.Position, so reading a range does not move the position
    /// other code relies on. It returns the count that a single Read call reported.
    /// </summary>
    private int ReadAt(byte[] buffer, int position, int offset, int count)
    {
        long oldPosition = documentStream.Position;
        documentStream.Seek(position, SeekOrigin.Begin);
        int result = documentStream.Read(buffer, offset, count);
        documentStream.Seek(oldPosition, SeekOrigin.Begin);
        return result;
    }

    /// <summary>
    /// Always replaces the cached attachments with a new empty collection. It makes sure the
    /// catalog has a names dictionary and sets the collection as its embedded files.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.EnsureNames();
        Catalog.GetNames().SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Always replaces the cached bookmarks with a new empty collection and points the catalog
    /// entry at it by reference.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.GetString("\u00b6h?t", 17), new PdfReferenceNode((PdfObjectWrapper)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// PrepareSave runs first. On the incremental path, the loaded bytes are written unchanged,
    /// isSaved is set, and the document's changes are written after them. Otherwise a fresh
    /// resolver over the same stream and encrypt dictionary is installed for the write and restored
    /// in finally, so the loaded resolver is back even when writing throws.
    /// </summary>
    public override void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            PrepareSave();
            // ReadVersion(false) re-reads the header without touching IncrementalUpdate.
            // Incremental saving also needs the version to equal FileStructure.Version, so a
            // changed version forces a full rewrite.
            if (Security.Enabled == isEncrypted && (!isEncrypted || !Security.Encryptor.IsModified()) && FileStructure.IncrementalUpdate && ReadVersion(false) == FileStructure.Version)
            {
                WriteOriginalBytes(writer);
                isSaved = true;
                WriteDocument(writer);
                return;
            }

            PdfObjectResolver crossTable = CrossTable;
            SetCrossTable(new PdfObjectResolver(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
            CrossTable.SetDocument(this);
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                SetCrossTable(crossTable);
            }
        }
    }

    /// <summary>
    /// A form is ensured only when there are fields to add and none exists yet. An empty list
    /// changes nothing. Fields are added in list order, each one tied to page.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0 && Form == null)
        {
            EnsureForm();
        }

        int i = 0;
        for (int count = fields.Count; i < count; i++)
        {
            PdfField pdfField = fields[i];
            Form.Fields.Add(pdfField, page);
        }
    }

    /// <summary>
    /// Delegates to Pages.Add, which returns the page added to this document.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayNode> items)
    {
        return Pages.Add(document, page, items);
    }

    /// <summary>
    /// Usually already filled by SyncDocumentInformation during Load. When it is not, the trailer's
    /// information entry is resolved and wrapped, falling back to the base class value when that
    /// entry is not a dictionary.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            if (documentInformation == null)
            {
                PdfDictionaryNode trailer = CrossTable.GetTrailer();
                PdfDictionaryNode info = PdfObjectResolver.Resolve(trailer.Get(PdfNamedAction.GetString("\u00b6h?t", 16))) as PdfDictionaryNode;
                if (info != null)
                {
                    documentInformation = new PdfDocumentInformation(info, Catalog);
                }
                else
                {
                    documentInformation = base.DocumentInformation;
                }
            }

            return documentInformation;
        }
    }

    /// <summary>
    /// Makes sure a form exists, then reads Form again so the caller gets the cached widget.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget result = Form as PdfFormWidget;
        if (result == null)
        {
            EnsureForm();
        }

        return Form;
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// isDisposed is set first, so repeated calls and the finalizer do nothing after the first.
    /// Only an explicit dispose disposes each page's RenderPage. The stream is closed only when
    /// canSave is set, and the references are cleared in every case.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }

        isDisposed = true;
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase pdfPageBase = Pages[i];
                using (PdfPageRender pageRender = pdfPageBase.RenderPage)
                {
                }
            }
        }

        if (canSave && documentStream != null)
        {
            documentStream.Close();
            documentStream.Dispose();
        }

        documentStream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    /// <summary>
    /// Clears the sections before the base close, then disposes this document, so it cannot be used
    /// afterwards.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow: the clone shares the stream, catalog, resolver and collections.
    /// Disposing either copy closes the shared stream when canSave is set.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Ensures the catalog has a page label dictionary and gives it a fresh number array, replacing
    /// any earlier one. Each kid of the page tree root adds its starting page index, then its
    /// label, to the array. Kids holding 3 and 2 pages give [0, label0, 3, label1].
    /// </summary>
    internal void WritePageNumbers()
    {
        PdfDictionaryNode pageLabelsDictionary = Catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 1)) as PdfDictionaryNode;
        if (pageLabelsDictionary == null)
        {
            pageLabelsDictionary = new PdfDictionaryNode();
            Catalog.Set(PdfNamedAction.GetString("\u00b6h?t", 1), pageLabelsDictionary);
        }

        PdfArrayNode nums = new PdfArrayNode();
        pageLabelsDictionary.Set(PdfNamedAction.GetString("\u00b6h?t", 1), nums);
        PdfObjectBase pagesEntry = Catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 1));
        PdfDictionaryNode pages = CrossTable.Dereference(pagesEntry) as PdfDictionaryNode;
        PdfArrayNode kids = pages.Get(PdfNamedAction.GetString("\u00b6h?t", 1)) as PdfArrayNode;
        int num = 0;
        for (int i = 0; i < kids.GetCount(); i++)
        {
            // Labels are taken by kid index from pageNumbers, and an empty slot gets a default
            // PdfPageNumber.
            PdfPageNumber pdfPageNumber = pageNumbers[i];
            if (pdfPageNumber == null)
            {
                pdfPageNumber = new PdfPageNumber();
            }

            nums.Add(new PdfIntegerNode(num));
            PdfReferenceNode kid = kids.GetItem(i) as PdfReferenceNode;
            PdfDictionaryNode node = CrossTable.Dereference(kid) as PdfDictionaryNode;
            // Each kid is read as an intermediate node with its own kids array, whose count moves
            // the next start index forward.
            PdfArrayNode nodeKids = node.Get(PdfNamedAction.GetString("\u00b6h?t", 1)) as PdfArrayNode;
            num += nodeKids.GetCount();
            nums.Add(((PdfObjectWrapper)pdfPageNumber).GetElement());
        }
    }

    /// <summary>
    /// Fixed during Load from the result of CheckEncryption.
    /// </summary>
    internal override bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
    }

    /// <summary>
    /// The stream must be readable and seekable because the resolver and parsers seek within it.
    /// The cross table is installed before CheckEncryption reads the trailer. Encryption is set up
    /// before the catalog is built, so the encryptor is already on the cross table when catalog
    /// objects are read. The information sync and version detection come last because both read the
    /// catalog.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.GetString("\u00b6h?t", 16), PdfNamedAction.GetString("\u00b6h?t", 16));
        }

        documentStream = stream;
        PdfFileRegistry registry = new PdfFileRegistry();
        SetFileRegistry(registry);
        m_sections = new PdfSectionCollection(this);
        PdfObjectResolver resolver = new PdfObjectResolver(stream, this);
        // When the cross-reference index is not valid, the stream is scanned for object entries
        // and the index is rebuilt from them.
        if (!resolver.GetXrefIndex().IsValid)
        {
            PdfStreamReader reader = new PdfStreamReader(stream, resolver.GetXrefIndex());
            Dictionary<long, PdfXrefIndex.PdfXrefEntry> entries = reader.ReadEntries();
            resolver.GetXrefIndex().Rebuild(entries, resolver);
        }

        SetCrossTable(resolver);
        isEncrypted = CheckEncryption();
        SetCatalog(CreateCatalog());
        SyncDocumentInformation();
        DetectVersion();
        LoadTaggedFlag();
    }

    /// <summary>
    /// Copies the boolean from a catalog subdictionary into FileStructure.TaggedPdf. When the
    /// subdictionary or its entry is absent, the flag is left as it was.
    /// </summary>
    private void LoadTaggedFlag()
    {
        PdfDictionaryNode markInfo = CrossTable.GetCatalogDictionary().Get(PdfNamedAction.GetString("\u00b6h?t", 3)) as PdfDictionaryNode;
        if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 3)))
        {
            PdfBooleanNode marked = markInfo.Get(PdfNamedAction.GetString("\u00b6h?t", 3)) as PdfBooleanNode;
            FileStructure.TaggedPdf = marked.GetValue();
        }
    }

    /// <summary>
    /// LoadFile is true only around this read, and update is true, so a version 1.2 header turns
    /// off incremental updates at load time.
    /// </summary>
    private void DetectVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = ReadVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// Falls back to Version1_5 when the header lacks the expected prefix, when the parser returns
    /// no second line, or when the version text is not a known key. When the catalog holds a
    /// version entry, it is resolved and prefixed. It replaces the header text when the header
    /// compares as smaller.
    /// </summary>
    private PdfVersion ReadVersion(bool update)
    {
        PdfVersion result = PdfVersion.Version1_5;
        PdfStreamParser parser = new PdfStreamParser(documentStream);
        parser.Seek(0L);
        string text = parser.ReadLine();
        string text2 = string.Empty;
        if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 5)))
        {
            PdfObjectBase version = Catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 5));
            if (version is PdfReferenceNode)
            {
                version = (version as PdfReferenceNode).GetTarget();
            }

            text2 = PdfNamedAction.GetString("\u00b6h?t", 5) + (version as PdfNameNode).GetName();
        }

        if (!text.StartsWith(PdfNamedAction.GetString("\u00b6h?t", 5)))
        {
            return result;
        }

        text = parser.ReadLine();
        if (text == null)
        {
            return result;
        }

        // string.Compare here is culture-sensitive; the catalog's version wins only when the
        // header text sorts before it.
        if (text2 != string.Empty && string.Compare(text, text2) < 0)
        {
            text = text2;
        }

        if (versionKeys == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
            dictionary.Add(PdfNamedAction.GetString("\u00b6h?t", 5), 0);
            dictionary.Add(PdfNamedAction.GetString("\u00b6h?t", 5), 1);
            dictionary.Add(PdfNamedAction.GetString("\u00b6h?t", 5), 2);
            dictionary.Add(PdfNamedAction.GetString("\u00b6h?t", 5), 3);
            dictionary.Add(PdfNamedAction.GetString("\u00b6h?t", 5), 4);
            dictionary.Add(PdfNamedAction.GetString("\u00b6h?t", 5), 5);
            dictionary.Add(PdfNamedAction.GetString("\u00b6h?t", 5), 6);
            dictionary.Add(PdfNamedAction.GetString("\u00b6h?t", 5), 7);
            versionKeys = dictionary;
        }

        int value;
        if (!versionKeys.TryGetValue(text, out value))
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
            case 2:
                result = PdfVersion.Version1_2;
                // Index 2 maps to 1.2, and only with update true does it disable
                // IncrementalUpdate; a call from Save passes false and changes nothing.
                if (update)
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

    /// <summary>
    /// Wraps the resolved catalog dictionary in PdfCrossReferenceTable and swaps it into
    /// PdfObjects, so later lookups of that dictionary return the wrapper, then checks the
    /// read-only entries.
    /// </summary>
    private PdfCrossReferenceTable CreateCatalog()
    {
        PdfCrossReferenceTable catalog = new PdfCrossReferenceTable(this, CrossTable.GetCatalogDictionary());
        PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
        PdfDictionaryNode dictionary = catalog;
        if (dictionary != null)
        {
            CheckReadOnlyEntries(dictionary);
        }

        return catalog;
    }

    /// <summary>
    /// Looks at two catalog entries in turn. Each may be a reference or a direct dictionary.
    /// Finding any of the marker keys in it sets IsReadOnly, and the second entry is skipped once
    /// the first has already set it.
    /// </summary>
    private void CheckReadOnlyEntries(PdfDictionaryNode catalog)
    {
        if (catalog.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)))
        {
            if (catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) is PdfReferenceNode)
            {
                PdfReferenceNode reference = catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) as PdfReferenceNode;
                PdfDictionaryNode target = reference.GetTarget() as PdfDictionaryNode;
                if (target != null && target.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)))
                {
                    IsReadOnly = true;
                }
            }
            else if (catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) is PdfDictionaryNode)
            {
                PdfDictionaryNode entry = catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) as PdfDictionaryNode;
                if (entry.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)) || entry.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)))
                {
                    IsReadOnly = true;
                }
            }
        }

        if (IsReadOnly || !catalog.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)))
        {
            return;
        }

        if (catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) is PdfReferenceNode)
        {
            PdfReferenceNode otherReference = catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) as PdfReferenceNode;
            PdfDictionaryNode otherTarget = otherReference.GetTarget() as PdfDictionaryNode;
            if (otherTarget != null && (otherTarget.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)) || otherTarget.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16))))
            {
                IsReadOnly = true;
            }
        }
        else if (catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) is PdfDictionaryNode)
        {
            PdfDictionaryNode otherEntry = catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) as PdfDictionaryNode;
            if (otherEntry.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)) || otherEntry.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)))
            {
                IsReadOnly = true;
            }
        }
    }

    /// <summary>
    /// Resolves the trailer's information entry. A direct value is wrapped in a reference,
    /// resolved, and added to the modified objects. For encrypted files that have XMP metadata,
    /// each non-empty XMP value that differs from an existing info string overwrites it. Finally
    /// the dictionary is wrapped in documentInformation and swapped into PdfObjects.
    /// </summary>
    private void SyncDocumentInformation()
    {
        PdfDictionaryNode info = null;
        PdfObjectBase infoEntry = CrossTable.GetTrailer().Get(PdfNamedAction.GetString("\u00b6h?t", 16));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReferenceNode)
            {
                info = PdfObjectResolver.Resolve(infoEntry) as PdfDictionaryNode;
            }
            else
            {
                PdfReferenceNode obj = new PdfReferenceNode(infoEntry);
                info = PdfObjectResolver.Resolve(obj) as PdfDictionaryNode;
                if (info != null)
                {
                    CrossTable.GetModifiedObjects().Add(info);
                }
            }
        }

        if (info != null && isEncrypted && Catalog.GetXmpMetadata() != null)
        {
            XmpMetadata metadata = Catalog.GetXmpMetadata();
            if (info.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)) && metadata.PDFSchema != null && metadata.PDFSchema.GetProducer() != string.Empty && metadata.PDFSchema.GetProducer() != (info.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) as PdfStringNode).GetText())
            {
                info.Set(PdfNamedAction.GetString("\u00b6h?t", 16), new PdfStringNode(metadata.PDFSchema.GetProducer()));
            }

            // Only the first creator is compared, and only when the creators list returns items.
            if (info.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)) && metadata.DublinCoreSchema.GetCreators().GetItems() != null && metadata.DublinCoreSchema.GetCreators().GetItems()[0] != string.Empty && metadata.DublinCoreSchema.GetCreators().GetItems()[0] != (info.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) as PdfStringNode).GetText())
            {
                info.Set(PdfNamedAction.GetString("\u00b6h?t", 16), new PdfStringNode(metadata.DublinCoreSchema.GetCreators().GetItems()[0]));
            }

            if (info.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) as PdfStringNode).GetText())
            {
                info.Set(PdfNamedAction.GetString("\u00b6h?t", 16), new PdfStringNode(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
            }

            if (info.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreatorTool() != string.Empty && metadata.BasicSchema.GetCreatorTool() != (info.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) as PdfStringNode).GetText())
            {
                info.Set(PdfNamedAction.GetString("\u00b6h?t", 16), new PdfStringNode(metadata.BasicSchema.GetCreatorTool()));
            }

            // Dates are compared in their default ToString form, but are written with the format
            // string passed to ToString.
            if (info.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty && metadata.BasicSchema.GetCreateDate().ToString() != (info.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) as PdfStringNode).GetText())
            {
                DateTime createDate = metadata.BasicSchema.GetCreateDate();
                info.Set(PdfNamedAction.GetString("\u00b6h?t", 16), new PdfStringNode(createDate.ToString(PdfNamedAction.GetString("\u00b6h?t", 16))));
            }

            if (info.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 16)) && metadata.BasicSchema != null && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty && metadata.BasicSchema.GetModifyDate().ToString() != (info.Get(PdfNamedAction.GetString("\u00b6h?t", 16)) as PdfStringNode).GetText())
            {
                DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                info.Set(PdfNamedAction.GetString("\u00b6h?t", 16), new PdfStringNode(modifyDate.ToString(PdfNamedAction.GetString("\u00b6h?t", 16))));
            }
        }

        if (info != null)
        {
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.Replace(info, ((PdfObjectWrapper)documentInformation).GetElement());
        }
    }

    /// <summary>
    /// Returns false when there is no encrypt dictionary. Otherwise a missing trailer identifier or
    /// a wrong password throws PdfDocumentException. A null ownerPassword is treated as empty. On
    /// success the settings become the document's security and the cross table's encryptor, and the
    /// method returns true.
    /// </summary>
    private bool CheckEncryption()
    {
        bool result = false;
        PdfDictionaryNode trailer = CrossTable.GetTrailer();
        PdfDictionaryNode encryptDictionary = CrossTable.GetEncryptDictionary();
        if (encryptDictionary == null)
        {
            return result;
        }

        if (ownerPassword == null)
        {
            ownerPassword = string.Empty;
        }

        PdfObjectBase value = trailer.Get(PdfNamedAction.GetString("\u00b6h?t", 6));
        if (value == null)
        {
            throw new PdfDocumentException(PdfNamedAction.GetString("\u00b6h?t", 6));
        }

        PdfArrayNode ids = value as PdfArrayNode;
        // The first element of the identifier array is the value passed to the password check.
        PdfStringNode obj = ids.GetItem(0) as PdfStringNode;
        result = true;
        PdfEncryptorSettings settings = new PdfEncryptorSettings();
        if (encryptDictionary.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 6)))
        {
            // The optional boolean entry is loaded into the settings before the rest of the
            // encrypt dictionary.
            settings.Load((encryptDictionary.Get(PdfNamedAction.GetString("\u00b6h?t", 6)) as PdfBooleanNode).GetValue());
        }

        settings.Load(encryptDictionary);
        if (!settings.CheckPassword(ownerPassword, obj))
        {
            throw new PdfDocumentException(PdfNamedAction.GetString("\u00b6h?t", 6));
        }

        // The encrypt dictionary itself is marked as not encrypted before the encryptor is
        // attached.
        encryptDictionary.SetEncryption(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = settings;
        SetSecurity(security);
        CrossTable.SetEncryptor(settings);
        return result;
    }

    /// <summary>
    /// Resolves the catalog's form dictionary and reads an array from it. When that array is empty
    /// and the catalog has the entry, the dictionary is resolved again from the catalog. With no
    /// form entry the result is null, which the Form getter treats as no form.
    /// </summary>
    private PdfDictionaryNode GetAcroFormDictionary()
    {
        PdfCrossReferenceTable catalog = Catalog;
        PdfDictionaryNode acroForm = PdfObjectResolver.Resolve(catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 11))) as PdfDictionaryNode;
        PdfArrayNode value = new PdfArrayNode();
        if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 11)))
        {
            value = acroForm.Get(PdfNamedAction.GetString("\u00b6h?t", 11)) as PdfArrayNode;
        }

        if (catalog.ContainsKey(PdfNamedAction.GetString("\u00b6h?t", 11)) && value.GetCount() == 0)
        {
            acroForm = PdfObjectResolver.Resolve(catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 11))) as PdfDictionaryNode;
        }

        return acroForm;
    }

    /// <summary>
    /// Resolves the catalog entry; the result is null when it does not resolve to a dictionary,
    /// which makes Attachments create a new collection.
    /// </summary>
    private PdfDictionaryNode GetNamesDictionary()
    {
        PdfCrossReferenceTable catalog = Catalog;
        return PdfObjectResolver.Resolve(catalog.Get(PdfNamedAction.GetString("\u00b6h?t", 9))) as PdfDictionaryNode;
    }

    /// <summary>
    /// Writes the document first, then the page labels if they changed, and finally binds the cross
    /// table to the writer and installs a new cross-reference writer.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.Write(this);
        if (pageNumbersDirty)
        {
            WritePageNumbers();
        }

        CrossTable.SetWriter(writer);
        PdfCrossRefWriter value = new PdfCrossRefWriter(writer);
        SetCrossRefWriter(value);
    }

    /// <summary>
    /// Copies the whole loaded stream into the writer from position 0, so an incremental save
    /// begins with the unchanged original bytes. The length is cast to int for a single Read.
    /// </summary>
    private void WriteOriginalBytes(PdfWriter writer)
    {
        long length = documentStream.Length;
        byte[] array = new byte[length];
        documentStream.Position = 0L;
        documentStream.Read(array, 0, (int)length);
        writer.Write(array);
    }

    /// <summary>
    /// Reads the whole source from position 0, so it needs a seekable source with a known length.
    /// Trailing zero bytes are trimmed: for example, 10 bytes ending in three zeros become 7, and
    /// an all-zero source becomes an empty stream. The expandable MemoryStream returned is
    /// writable, which SaveChanges requires, and it is left positioned at its end.
    /// </summary>
    private Stream CopyWithoutTrailingZeros(Stream source)
    {
        byte[] array = new byte[source.Length];
        source.Position = 0L;
        source.Read(array, 0, array.Length);
        int num = array.Length - 1;
        while (num >= 0 && array[num] == 0)
        {
            num--;
        }

        byte[] array2 = new byte[num + 1];
        Array.Copy(array, array2, num + 1);
        array = null;
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(array2, 0, array2.Length);
        array2 = null;
        return memoryStream;
    }
}
