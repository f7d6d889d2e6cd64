/*
 * Loads a PDF from a path, a byte array or a stream by first copying the input into an in-memory
 * stream without its trailing zero bytes, then parsing cross-reference data, decrypting, wrapping
 * the catalog and reading the version. Form, bookmarks, attachments, page tree and conformance are
 * built on first access and cached in fields; several of these objects are registered with Catalog
 * so they take part in later writes. Saving either copies the original bytes and appends an
 * incremental update, or writes the whole document through a fresh ObjectResolver and then
 * restores the loaded one. The signature helpers find signature fields through Form and read
 * signed byte ranges from documentStream. Dispose and the finalizer share ReleaseResources, which
 * does its work only once.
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

/// <summary>
/// A PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
        /// <summary>
        /// Passed by reference to Security.Decrypt during Load, so it must be assigned before Load
        /// runs; the stream constructors that take a password set it first.
        /// </summary>
        private string password;
        /// <summary>
        /// The trimmed in-memory copy built by TrimStream and handed to Load; signature byte
        /// ranges, version detection and incremental saves all read from it.
        /// </summary>
        private Stream documentStream;
        /// <summary>
        /// Result of Security.Decrypt at load time; saving compares it with Security.Enabled to
        /// decide whether an incremental update is still possible.
        /// </summary>
        private bool wasEncrypted;
        /// <summary>
        /// Cached form; it stays null when the catalog has no form dictionary, AutoCreateForm is
        /// off and no page annotation yields a field.
        /// </summary>
        private PdfFormWidget form;
        /// <summary>
        /// Makes sure the page annotations are scanned for fields at most once, even when that scan
        /// finds nothing and form stays null.
        /// </summary>
        private bool formFieldsLoaded;
        private PdfBookmarkCollection bookmarks;
        /// <summary>
        /// When true, ReleaseResources closes documentStream; this always refers to the internal
        /// copy, never to a stream the caller passed in.
        /// </summary>
        private bool ownsStream;
        private bool disposed;
        /// <summary>
        /// Target of the full-rewrite branch of SaveChanges; ReleaseResources closes it and sets it
        /// to null.
        /// </summary>
        private MemoryStream saveBuffer = new MemoryStream();
        private PdfColorSpace colorSpace;
        private PdfAttachmentCollection attachments;
        private string openPassword;
        private PdfPageNumber pageNumber;
        /// <summary>
        /// Filled by the PageNumber setter and read by WritePageLabels by position, one entry for
        /// each kid of the root page node.
        /// </summary>
        private PdfPageNumberCollection pageNumbers;
        /// <summary>
        /// Set by the PageNumber setter; WriteDocument writes page labels only when this is true.
        /// </summary>
        private bool pageNumbersChanged;
        private bool hasCatalogEntries;
        /// <summary>
        /// Set only by the path constructors; SaveChanges writes back to disk only when it is
        /// non-empty.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Cached conformance level; None also means not yet detected, so the Conformance getter
        /// runs detection again while the value is None.
        /// </summary>
        private PdfConformanceLevel conformance;
        private bool incrementalSaved;
        /// <summary>
        /// Read by the Form getter; when true and the catalog holds no form dictionary, an empty
        /// form is created and referenced under "AcroForm".
        /// </summary>
        private bool autoCreateForm;
        private LoadedPageTree pageTree;

        /// <summary>
        /// Gets or sets whether the catalog holds one of the checked entries.
        /// </summary>
        internal bool HasCatalogEntries
        {
            get { return hasCatalogEntries; }
            set { hasCatalogEntries = value; }
        }

        /// <summary>
        /// Gets or sets the page number; a set value is added to the page labels written on save.
        /// </summary>
        public override PdfPageNumber PageNumber
        {
            get { return pageNumber; }
            set
            {
                // The collection is created on the first set, and each set appends, so setting
                // twice adds two entries that WritePageLabels takes in order.
                if (this.pageNumbers == null)
                {
                    this.pageNumbers = new PdfPageNumberCollection();
                }
                this.pageNumbersChanged = true;
                this.pageNumbers.Add(value);
            }
        }

        /// <summary>
        /// Gets or sets the password the document was opened with.
        /// </summary>
        internal string OpenPassword
        {
            get { return openPassword; }
            set { openPassword = value; }
        }

        /// <summary>
        /// Gets the attachments.
        /// </summary>
        /// <value>The attachments.</value>
        public override PdfAttachmentCollection Attachments
        {
            get
            {
                // The result is cached. An existing catalog dictionary is wrapped and registered
                // with Catalog; otherwise CreateAttachments makes an empty collection and hooks it
                // into the catalog names, so the first read already changes the catalog.
                if (attachments == null)
                {
                    PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
                    if (attachmentsDictionary != null)
                    {
                        attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                        Catalog.RegisterHolder(attachments);
                    }
                    else
                    {
                        CreateAttachments();
                    }
                }

                return attachments;
            }
        }

        /// <summary>
        /// Gets or sets the color space of the document.
        /// </summary>
        /// <value>The color space.</value>
        public override PdfColorSpace ColorSpace
        {
            get
            {
                // Only RGB, CMYK and GrayScale are returned as stored; any other stored value
                // reads back as RGB.
                if (this.colorSpace == PdfColorSpace.RGB || this.colorSpace == PdfColorSpace.CMYK || this.colorSpace == PdfColorSpace.GrayScale)
                {
                    return this.colorSpace;
                }
                return PdfColorSpace.RGB;
            }
            set
            {
                // Unsupported values are stored as RGB, so for example setting any fourth color
                // space and reading it back gives RGB.
                if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                    this.colorSpace = value;
                else
                    this.colorSpace = PdfColorSpace.RGB;
            }
        }

        /// <summary>
        /// Gets or sets whether an empty form is created when the document has none.
        /// </summary>
        public bool AutoCreateForm
        {
            get { return autoCreateForm; }
            set { autoCreateForm = value; }
        }

        /// <summary>
        /// Pdf form
        /// </summary>
        public override PdfForm Form
        {
            get
            {
                // Order of sources: an existing form dictionary, then a new empty form when
                // AutoCreateForm is true, then fields gathered from the page annotations.
                if (form == null)
                {
                    PdfDictionary formDictionary = GetFormDictionary();
                    if (formDictionary != null)
                    {
                        form = new PdfFormWidget(formDictionary, CrossTable);
                        Catalog.RegisterHolder(form);
                    }
                    else if (AutoCreateForm)
                    {
                        form = new PdfFormWidget(CrossTable);
                        Catalog.SetReference("AcroForm", new CosReference(form));
                        Catalog.RegisterHolder(form);
                    }

                    // The page scan runs only when neither earlier source produced a form, and
                    // formFieldsLoaded keeps a fruitless scan from repeating on every read.
                    if (form == null && !formFieldsLoaded)
                    {
                        formFieldsLoaded = true;
                        LoadFieldsFromPages();
                    }

                    // Only a form loaded from a dictionary takes its appearance flag from that
                    // dictionary; a missing entry or one that is not a CosBoolean sets false.
                    if (formDictionary != null && form != null)
                    {
                        if (formDictionary.ContainsKey(PdfNamedAction.DecryptString("", 10))
                            && formDictionary.GetItem(PdfNamedAction.DecryptString("", 10)) is CosBoolean)
                        {
                            form.SetNeedAppearances((formDictionary.GetItem(PdfNamedAction.DecryptString("", 10)) as CosBoolean).GetValue());
                        }
                        else
                        {
                            form.SetNeedAppearances(false);
                        }
                    }
                }
                return form;
            }
        }

        /// <summary>
        /// Creates the form from the fields found in the page annotations.
        /// </summary>
        private void LoadFieldsFromPages()
        {
            // fieldSource serves only as a factory for CreateField; the fields it builds are added
            // to form, never to fieldSource.
            PdfFormWidget fieldSource = new PdfFormWidget(CrossTable);
            PdfField field = null;
            // When PdfPageBase.IgnoreFormFields is set the scan is skipped, so Form can stay null
            // even for pages that carry field annotations.
            if (PdfPageBase.IgnoreFormFields)
            {
                return;
            }
            for (int j = 0; j < Pages.Count; j++)
            {
                // Only pages of type PdfPageWidget are scanned; their TerminalAnnotation entries
                // are turned into fields where CreateField accepts them.
                if (Pages[j] is PdfPageWidget)
                {
                    PdfPageWidget page = Pages[j] as PdfPageWidget;
                    foreach (PdfDictionary current in page.TerminalAnnotation)
                    {
                        field = fieldSource.FieldsWidget.CreateField(current);
                        if (field != null)
                        {
                            // The form is created on the first accepted field, so a document with
                            // no field annotations keeps form null.
                            if (form == null)
                            {
                                form = new PdfFormWidget(CrossTable);
                                Catalog.RegisterHolder(form);
                            }
                            form.TerminalFields.Add(current);
                            form.FieldsWidget.AddField(field);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the bookmarks.
        /// </summary>
        /// <value>The bookmarks.</value>
        public override PdfBookmarkCollection Bookmarks
        {
            get
            {
                if (bookmarks == null)
                {
                    // With an "Outlines" entry the existing outline tree is wrapped and loaded;
                    // without one CreateBookmarks adds a new empty collection to the catalog, so
                    // reading this property can change the catalog.
                    if (Catalog.ContainsKey("Outlines"))
                    {
                        PdfDictionary outlines = ObjectResolver.Dereference(Catalog.GetItem("Outlines")) as PdfDictionary;
                        bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                        bookmarks.Load();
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
        /// Gets the page tree of the loaded document.
        /// </summary>
        internal LoadedPageTree PageTree
        {
            get
            {
                // Built once on first access and reused afterwards.
                if (this.pageTree == null)
                {
                    this.pageTree = new LoadedPageTree(this);
                }
                return this.pageTree;
            }
        }

        /// <summary>
        /// Get or set the conformance level of the document
        /// </summary>
        public override PdfConformanceLevel Conformance
        {
            get
            {
                // Any value other than None is returned without looking at the document again,
                // including a value set through the setter.
                if (this.conformance != PdfConformanceLevel.None)
                    return this.conformance;

                // The catalog entry may be a reference; after resolving, it is only used when it
                // is an array whose items are dictionaries or references to dictionaries.
                PdfObject catalogEntry = Catalog.GetItem(PdfNamedAction.DecryptString("", 0));
                if (catalogEntry is CosReference)
                {
                    catalogEntry = (catalogEntry as CosReference).GetObject();
                }
                PdfArray entries = catalogEntry as PdfArray;
                if (entries != null)
                {
                    for (int i = 0; i < entries.GetCount(); i++)
                    {
                        PdfDictionary entry = entries.GetItem(i) as PdfDictionary;
                        // Items may be stored directly or as references; items that resolve to
                        // something other than a dictionary are skipped.
                        if (entry == null && entries.GetItem(i) is CosReference)
                        {
                            entry = (entries.GetItem(i) as CosReference).GetObject() as PdfDictionary;
                        }
                        if (entry == null)
                        {
                            continue;
                        }
                        PdfName entryType = entry.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfName;
                        // The first matching item decides: one type value gives Pdf_A1B, while
                        // another needs a matching name in the document information dictionary to
                        // give Pdf_X1A2001.
                        if (entryType.GetValue() == PdfNamedAction.DecryptString("", 0))
                        {
                            this.conformance = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if (entryType.GetValue() == PdfNamedAction.DecryptString("", 0)
                            && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 0)))
                        {
                            CosName version = DocumentInformation.Dictionary.GetItem(PdfNamedAction.DecryptString("", 0)) as CosName;
                            if (version.GetValue() == PdfNamedAction.DecryptString("", 0))
                            {
                                this.conformance = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }

                // When the catalog array exists and did not yield Pdf_A1B, its result is returned
                // here, possibly None; otherwise the XMP metadata scan below decides the result.
                if (entries != null && this.conformance != PdfConformanceLevel.Pdf_A1B)
                {
                    return this.conformance;
                }

                bool documentConformance = false;
                string str1 = PdfNamedAction.DecryptString("", 0);
                string str2 = PdfNamedAction.DecryptString("", 0);
                XmlElement Xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;

                // Scans the children of each child of the xmpmeta element, two levels deep, and
                // stops at the first node that matches.
                foreach (XmlNode node in Xmpmeta.ChildNodes)
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        // Each node is checked in two forms: the two values as attributes named
                        // str1 and str2, then, if its inner XML contains a given text, as child
                        // elements with those names.
                        XmlAttribute attr = childNode.Attributes[str1];
                        XmlAttribute attrB = childNode.Attributes[str2];

                        if (attr != null && attrB != null && attr.Value == PdfNamedAction.DecryptString("", 0) && attrB.Value == PdfNamedAction.DecryptString("", 0))
                        {
                            this.conformance = PdfConformanceLevel.Pdf_A1B;
                            documentConformance = true;
                            break;
                        }
                        if (childNode.InnerXml.Contains(PdfNamedAction.DecryptString("", 0)))
                        {
                            // Child elements with texts "1" and "B" give Pdf_A1B, and texts "1"
                            // and "A" give Pdf_A1A; for example a node holding elements with 1 and
                            // A yields Pdf_A1A.
                            if (childNode[str1] != null && childNode[str1].InnerText == "1" && childNode[str2] != null && childNode[str2].InnerText == "B")
                            {
                                this.conformance = PdfConformanceLevel.Pdf_A1B;
                                documentConformance = true;
                                break;
                            }
                            if (childNode[str1] != null && childNode[str1].InnerText == "1" && childNode[str2] != null && childNode[str2].InnerText == "A")
                            {
                                this.conformance = PdfConformanceLevel.Pdf_A1A;
                                documentConformance = true;
                                break;
                            }
                        }
                    }
                    // Leaves the outer loop as soon as an inner node matched.
                    if (documentConformance)
                    {
                        break;
                    }
                }
                // With no match in the metadata the result is None, which also means the next read
                // runs detection again.
                if (!documentConformance)
                {
                    this.conformance = PdfConformanceLevel.None;
                }
                return this.conformance;
            }
            set { this.conformance = value; }
        }

        /// <summary>
        /// The file stream is passed with disposeSource true, so the file handle is released once
        /// TrimStream has copied its bytes; filePath is kept for SaveChanges.
        /// </summary>
        public LoadedPdfDocument(string filename)
            : this(OpenFile(filename), true)
        {
            ownsStream = true;
            filePath = filename;
        }

        /// <summary>
        /// Goes through the public stream-and-password constructor, so a null password throws
        /// ArgumentNullException before the document is loaded.
        /// </summary>
        public LoadedPdfDocument(string filename, string password)
            : this(OpenFile(filename), password)
        {
            ownsStream = true;
            OpenPassword = password;
            filePath = filename;
        }

        /// <summary>
        /// The byte array is wrapped by OpenBytes and then copied again by TrimStream, so later
        /// changes to the array do not affect the loaded document.
        /// </summary>
        public LoadedPdfDocument(byte[] data)
            : this(OpenBytes(data), true)
        {
            ownsStream = true;
        }

        public LoadedPdfDocument(byte[] data, string password)
            : this(OpenBytes(data), password)
        {
            OpenPassword = password;
            ownsStream = true;
        }

        /// <summary>
        /// The copy is taken before the source is disposed, so Load works only on the copy; a null
        /// stream throws ArgumentNullException.
        /// </summary>
        internal LoadedPdfDocument(Stream file, bool disposeSource)
        {
            if (file == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 5));
            }
            Stream copy = TrimStream(file);
            if (disposeSource)
            {
                file.Dispose();
            }
            Load(copy);
        }

        /// <summary>
        /// Same as the previous constructor, but it stores the password before Load so that
        /// Security.Decrypt receives it.
        /// </summary>
        internal LoadedPdfDocument(Stream file, string password, bool disposeSource)
        {
            if (file == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
            }
            Stream copy = TrimStream(file);
            if (disposeSource)
            {
                file.Dispose();
            }
            this.password = password;
            Load(copy);
        }

        /// <summary>
        /// The caller's stream is neither disposed nor kept; ownsStream here refers to the internal
        /// copy that ReleaseResources will close.
        /// </summary>
        public LoadedPdfDocument(Stream file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
            }
            Stream copy = TrimStream(file);
            Load(copy);
            ownsStream = true;
        }

        /// <summary>
        /// Both arguments are checked for null, and the password is stored before Load because Load
        /// passes it to Security.Decrypt.
        /// </summary>
        public LoadedPdfDocument(Stream file, string password)
        {
            if (file == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
            }
            if (password == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
            }
            this.password = password;
            Stream copy = TrimStream(file);
            Load(copy);
        }

        /// <summary>
        /// Passes false so that only streams and references are released; page render states are
        /// left alone while finalizing.
        /// </summary>
        ~LoadedPdfDocument()
        {
            ReleaseResources(false);
        }

        /// <summary>
        /// A null name throws ArgumentNullException and a missing file throws ArgumentException.
        /// Read-only files are opened with OpenRead; other files are opened for reading with
        /// FileShare.Read, and an IOException there falls back to OpenRead.
        /// </summary>
        private static Stream OpenFile(string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 11));
            }
            if (!File.Exists(filename))
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));
            }
            FileInfo fileInfo = new FileInfo(filename);
            bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
            if (readOnly)
            {
                return fileInfo.OpenRead();
            }
            try
            {
                return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                return fileInfo.OpenRead();
            }
        }

        /// <summary>
        /// A null array throws ArgumentNullException; otherwise the array is wrapped in a
        /// MemoryStream for TrimStream to copy.
        /// </summary>
        private static Stream OpenBytes(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
            }
            return new MemoryStream(data);
        }

        /// <summary>
        /// Saves the changes back to the loaded stream or, otherwise, to the loaded file.
        /// </summary>
        public void SaveChanges()
        {
            // Rewinds first and rejects a stream that cannot be written with a PdfException.
            documentStream.Position = 0L;
            if (!documentStream.CanWrite)
            {
                throw new PdfException(PdfNamedAction.DecryptString("", 7));
            }
            using (DocumentWriter writer = new DocumentWriter(documentStream))
            {
                // The incremental path needs the encryption state to match load time, an unchanged
                // encryptor when the file was encrypted, and FileStructure.IncrementalUpdate; in
                // that case the document is saved into documentStream itself from position 0.
                if (Security.Enabled == wasEncrypted
                    && (!wasEncrypted || !Security.Encryptor.IsChanged())
                    && FileStructure.IncrementalUpdate
                    && documentStream.CanWrite)
                {
                    writer.SetPosition(0L);
                    Save(documentStream);
                    return;
                }

                Save(saveBuffer);
                // Documents loaded from bytes or streams have no path, so for them the
                // full-rewrite branch ends after writing saveBuffer.
                if (string.IsNullOrEmpty(filePath))
                {
                    return;
                }
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)documentStream.Length;
                    documentStream.Position = 0L;
                    byte[] data = new byte[length];
                    documentStream.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }

        /// <summary>
        /// Creates an empty form when the document has none.
        /// </summary>
        public void EnsureForm()
        {
            // Checks only the cached field, so it creates a form exactly when none has been cached
            // yet, then references it from the catalog and registers it.
            if (form == null)
            {
                form = new PdfFormWidget(CrossTable);
                Catalog.SetReference(PdfNamedAction.DecryptString("", 18), new CosReference(form));
                Catalog.RegisterHolder(form);
            }
        }

        internal override bool VerifySignature(string signatureName)
        {
            // A null or empty name throws ArgumentException, and a form without fields throws
            // ApplicationException, before any signature data is read.
            if (signatureName == null || signatureName == "")
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("", 14));
            }
            PdfFormWidget formWidget = (PdfFormWidget)Form;
            if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            {
                throw new ApplicationException(PdfNamedAction.DecryptString("", 14));
            }
            // Searches by the signature's own name first and then by a name entry in the field
            // dictionary; no match throws ApplicationException with the name filled in.
            PdfSignatureFieldWidget signatureField = FindSignatureField(formWidget, signatureName);
            if (signatureField == null)
            {
                throw new ApplicationException(string.Format(PdfNamedAction.DecryptString("", 14), signatureName));
            }
            PdfDictionary fieldDictionary = signatureField.Dictionary;
            bool result;
            try
            {
                PdfDictionary signatureDictionary;
                // The signature dictionary may be stored directly or by reference; when it is
                // missing the result is false rather than an exception.
                if (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 14)) is CosReference)
                {
                    signatureDictionary = (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 14)) as CosReference).GetObject() as PdfDictionary;
                }
                else
                {
                    signatureDictionary = fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 14)) as PdfDictionary;
                }

                if (signatureDictionary == null)
                {
                    result = false;
                }
                else
                {
                    PdfArray byteRange = signatureDictionary.GetItem(PdfNamedAction.DecryptString("", 14)) as PdfArray;
                    // ReadByteRanges validates the ranges and joins the covered bytes;
                    // PdfDecryptor.Create then checks the signature against exactly those bytes.
                    byte[] signedData = ReadByteRanges(byteRange);
                    bool valid = PdfDecryptor.Create(signatureDictionary).Verify(signedData);
                    if (valid)
                    {
                        // A valid signature must also reach the end of the file: the last offset
                        // plus the last length has to equal the stream length. For ranges 0 100
                        // 200 50 the covered end is 250, so a 300-byte file gives false.
                        int coveredLength = 0;
                        if (byteRange.GetCount() >= 2)
                        {
                            int lastOffset = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
                            int lastLength = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
                            coveredLength = lastOffset + lastLength;
                        }
                        if (documentStream.Length != coveredLength)
                        {
                            valid = false;
                        }
                    }
                    result = valid;
                }
            }
            catch (Exception)
            {
                // Any failure while reading or verifying is reported as ArgumentException carrying
                // the signature name; the earlier argument and field checks are outside the try
                // and keep their own exception types.
                throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 14), signatureName));
            }
            return result;
        }

        internal bool IsSignatureInvalid(string signatureName)
        {
            // Simply the negation of VerifySignature, so it throws in the same cases.
            return !VerifySignature(signatureName);
        }

        private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
        {
            PdfSignatureFieldWidget signatureField = null;
            // Fields are visited in order and the first signature field that matches by either
            // name wins; fields that are not PdfSignatureFieldWidget are skipped.
            for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
            {
                signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                {
                    continue;
                }
                PdfDictionary fieldDictionary = signatureField.Dictionary;
                if (signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName)
                {
                    return signatureField;
                }
                // The name entry is only compared when it exists, and it is read as a CosName.
                if (fieldDictionary != null
                    && fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 9)) != null
                    && (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 9)) as CosName).GetValue() == signatureName)
                {
                    return signatureField;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true as soon as any signature field has a referenced dictionary whose name entry
        /// equals the expected value; otherwise it falls back to whether a catalog dictionary
        /// contains a given key.
        /// </summary>
        internal bool HasSignatureTransform()
        {
            PdfFormWidget formWidget = (PdfFormWidget)Form;
            if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            {
                throw new ApplicationException(PdfNamedAction.DecryptString("", 3));
            }
            // Each signature field is checked for an array entry whose items are read as
            // dictionaries and tested for a name entry with the expected value.
            for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                {
                    continue;
                }
                PdfDictionary fieldDictionary = signatureField.Dictionary;
                if (!fieldDictionary.ContainsKey(PdfNamedAction.DecryptString("", 3)))
                {
                    continue;
                }
                PdfArray references = ObjectResolver.Dereference(fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 3))) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey(PdfNamedAction.DecryptString("", 3))
                        && (ObjectResolver.Dereference(reference.GetItem(PdfNamedAction.DecryptString("", 3))) as CosName).GetValue() == PdfNamedAction.DecryptString("", 3))
                    {
                        return true;
                    }
                }
            }
            // A missing catalog entry, or one that does not resolve to a dictionary, gives false.
            PdfDictionary catalogEntry = ObjectResolver.Dereference(Catalog.GetItem(PdfNamedAction.DecryptString("", 3))) as PdfDictionary;
            if (catalogEntry == null)
            {
                return false;
            }
            return catalogEntry.ContainsKey(PdfNamedAction.DecryptString("", 3));
        }

        /// <summary>
        /// Uses the same test as HasSignatureTransform but removes each matching signature field
        /// from the form, then removes the key from the catalog dictionary.
        /// </summary>
        internal void RemoveTransformSignatures()
        {
            PdfFormWidget formWidget = (PdfFormWidget)Form;
            if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            {
                throw new ApplicationException(PdfNamedAction.DecryptString("", 0));
            }
            for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                {
                    continue;
                }
                PdfDictionary fieldDictionary = signatureField.Dictionary;
                if (!fieldDictionary.ContainsKey(PdfNamedAction.DecryptString("", 0)))
                {
                    continue;
                }
                PdfArray references = ObjectResolver.Dereference(fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 0))) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey(PdfNamedAction.DecryptString("", 0))
                        && (ObjectResolver.Dereference(reference.GetItem(PdfNamedAction.DecryptString("", 0))) as CosName).GetValue() == PdfNamedAction.DecryptString("", 0))
                    {
                        formWidget.FieldsWidget.Remove(signatureField);
                    }
                }
            }
            PdfDictionary catalogEntry = ObjectResolver.Dereference(Catalog.GetItem(PdfNamedAction.DecryptString("", 0))) as PdfDictionary;
            if (catalogEntry.ContainsKey(PdfNamedAction.DecryptString("", 0)))
            {
                catalogEntry.Remove(PdfNamedAction.DecryptString("", 0));
            }
        }

        /// <summary>
        /// Returns null instead of throwing when no dictionary matches, when the contents entry is
        /// a CosNull, or when reading the contents fails.
        /// </summary>
        internal byte[] GetSignedData(string signatureName)
        {
            PdfDictionary signatureDictionary = GetSignatureDictionary(signatureName);
            if (signatureDictionary == null)
            {
                return null;
            }
            try
            {
                PdfObject contents = signatureDictionary.GetItem(PdfNamedAction.DecryptString("", 10));
                if (contents is CosNull)
                {
                    return null;
                }
                return PdfDecryptor.Create(signatureDictionary).GetContents();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike GetSignedData, a failure while reading the entry throws ArgumentException with
        /// the signature name, and the bytes come straight from the entry instead of from
        /// PdfDecryptor.
        /// </summary>
        internal byte[] GetSignatureContents(string signatureName)
        {
            PdfDictionary signatureDictionary = GetSignatureDictionary(signatureName);
            if (signatureDictionary == null)
            {
                return null;
            }
            try
            {
                return (signatureDictionary.GetItem(PdfNamedAction.DecryptString("", 18)) as CosName).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 18), signatureName));
            }
        }

        /// <summary>
        /// Matches only by the name entry in the field dictionary, not by Signature.SignatureName
        /// as FindSignatureField also does, and returns the first match, resolving a reference if
        /// needed.
        /// </summary>
        internal PdfDictionary GetSignatureDictionary(string signatureName)
        {
            if (signatureName == null || signatureName == "")
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("", 16));
            }
            PdfFormWidget formWidget = (PdfFormWidget)Form;
            if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            {
                throw new ApplicationException(PdfNamedAction.DecryptString("", 16));
            }
            for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                {
                    continue;
                }
                PdfDictionary fieldDictionary = signatureField.Dictionary;
                if (fieldDictionary == null
                    || fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 16)) == null
                    || (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 16)) as CosName).GetValue() != signatureName)
                {
                    continue;
                }
                if (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 16)) is CosReference)
                {
                    return (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 16)) as CosReference).GetObject() as PdfDictionary;
                }
                return fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 16)) as PdfDictionary;
            }
            return null;
        }

        /// <summary>
        /// The array is read as offset and length pairs; a trailing unpaired item is ignored by the
        /// halved count.
        /// </summary>
        private byte[] ReadByteRanges(PdfArray byteRange)
        {
            long streamLength = documentStream.Length;
            long total = 0L;
            for (int i = 0; i < byteRange.GetCount() / 2; i++)
            {
                // Each pair must lie inside the stream; the check uses long arithmetic, so offset
                // plus length cannot wrap around.
                int offset = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
                int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
                if (offset < 0 || count < 0 || offset > streamLength - count)
                {
                    throw new ArgumentOutOfRangeException("byteRange");
                }
                // The running total is capped at the stream length and at int.MaxValue before the
                // buffer is allocated, so a hostile range list cannot demand a huge array.
                total += count;
                if (total > streamLength || total > int.MaxValue)
                {
                    throw new ArgumentOutOfRangeException("byteRange");
                }
            }
            byte[] data = new byte[(int)total];
            int length = 0;
            // The second pass copies the ranges one after another; for example 0 10 20 5 on a
            // 30-byte stream gives 15 bytes, bytes 0 to 9 followed by bytes 20 to 24.
            for (int i = 0; i < byteRange.GetCount() / 2; i++)
            {
                ReadAt(data, (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue(), length, (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue());
                length += (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            }
            return data;
        }

        /// <summary>
        /// Saves and restores documentStream.Position around the read, so callers keep their place
        /// in the stream; for the MemoryStream built by TrimStream one Read returns every requested
        /// byte inside the stream.
        /// </summary>
        private int ReadAt(byte[] buffer, int position, int offset, int count)
        {
            long current = documentStream.Position;
            documentStream.Seek(position, SeekOrigin.Begin);
            int read = documentStream.Read(buffer, offset, count);
            documentStream.Seek(current, SeekOrigin.Begin);
            return read;
        }

        /// <summary>
        /// Replaces any cached collection, makes sure the catalog has a names dictionary and
        /// installs the new empty collection there.
        /// </summary>
        public PdfAttachmentCollection CreateAttachments()
        {
            attachments = new PdfAttachmentCollection();
            Catalog.EnsureNames();
            Catalog.GetNames().SetAttachments(attachments);
            return attachments;
        }

        /// <summary>
        /// Replaces any cached collection and references the new empty one from the catalog.
        /// </summary>
        public PdfBookmarkCollection CreateBookmarks()
        {
            bookmarks = new PdfBookmarkCollection();
            Catalog.SetReference(PdfNamedAction.DecryptString("", 11), new CosReference(bookmarks));
            return bookmarks;
        }

        public override void Save(Stream stream)
        {
            using (DocumentWriter writer = new DocumentWriter(stream))
            {
                // BeginSave runs before the choice of path so both paths start from the same
                // prepared state.
                BeginSave();
                // The incremental path also requires that the version read from the file, without
                // changing any flags, still equals FileStructure.Version, so a changed version
                // forces a full rewrite.
                if (Security.Enabled == wasEncrypted
                    && (!wasEncrypted || !Security.Encryptor.IsChanged())
                    && FileStructure.IncrementalUpdate
                    && GetVersion(false) == FileStructure.Version)
                {
                    // The original bytes are written first and the new objects are appended after
                    // them.
                    CopyOriginal(writer);
                    incrementalSaved = true;
                    WriteDocument(writer);
                    return;
                }

                // The full rewrite swaps in a fresh ObjectResolver over the same stream and
                // document, carrying over trailer entries whose lower-cased key matches one name.
                ObjectResolver crossTable = CrossTable;
                SetCrossTable(new ObjectResolver(crossTable.GetStream(), crossTable.GetDocument()));
                CrossTable.SetDocument(this);
                if (crossTable.GetTrailer() != null)
                {
                    foreach (KeyValuePair<PdfName, PdfObject> entry in crossTable.GetTrailer().GetItems())
                    {
                        if (entry.Key != null && entry.Key.GetValue().ToLower() == PdfNamedAction.DecryptString("", 10))
                        {
                            CrossTable.GetTrailer().GetItems().Add(entry.Key, entry.Value);
                        }
                    }
                }
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    // The loaded resolver is restored even when writing throws, so the document
                    // keeps reading through its original cross-reference data.
                    SetCrossTable(crossTable);
                }
            }
        }

        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
        {
            // Form can be null here; EnsureForm sets the cached field, so the next read of Form
            // returns the new form before fields are added.
            if (fields.Count > 0 && Form == null)
            {
                EnsureForm();
            }
            int count = fields.Count;
            for (int i = 0; i < count; i++)
            {
                PdfField field = fields[i];
                Form.Fields.AddField(field, page);
            }
        }

        internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> references)
        {
            // Delegates to Pages.Add, which receives the source document, the page and the
            // reference list.
            return Pages.Add(document, page, references);
        }

        public override PdfDocumentInformation DocumentInformation
        {
            get { return base.DocumentInformation; }
        }

        internal override PdfForm GetForm()
        {
            // Makes sure a form exists before it is returned, so callers never get null here.
            if ((Form as PdfFormWidget) == null)
            {
                EnsureForm();
            }
            return Form;
        }

        /// <summary>
        /// Suppressing finalization after ReleaseResources(true) keeps the finalizer from running
        /// the cleanup a second time.
        /// </summary>
        public override void Dispose()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        private void ReleaseResources(bool disposing)
        {
            // The disposed flag makes every call after the first a no-op.
            if (disposed)
            {
                return;
            }
            disposed = true;
            // Page render states are disposed only on an explicit Dispose, never from the
            // finalizer.
            if (disposing && Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    PageRenderState renderState = page.RenderPage;
                    if (renderState != null)
                    {
                        renderState.Dispose();
                    }
                }
            }
            // documentStream is closed only when this document owns it; saveBuffer is always
            // closed, and the cached references are cleared afterwards.
            if (ownsStream && documentStream != null)
            {
                documentStream.Close();
                documentStream.Dispose();
            }
            if (saveBuffer != null)
            {
                saveBuffer.Close();
                saveBuffer = null;
            }
            documentStream = null;
            form = null;
            MPages = null;
            bookmarks = null;
        }

        /// <summary>
        /// Ends with Dispose whatever dispose is, so the document cannot be used after Close.
        /// </summary>
        public override void Close(bool dispose)
        {
            m_sections = null;
            base.Close(dispose);
            Dispose();
        }

        public override object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone shares documentStream, the form
            // and the other cached objects with the original.
            return MemberwiseClone();
        }

        /// <summary>
        /// Writes the page numbers that were set into the catalog.
        /// </summary>
        internal void WritePageLabels()
        {
            // Reuses the catalog's label dictionary or creates one, and replaces its number array
            // on every call, so labels never pile up over repeated saves.
            PdfDictionary labels = Catalog.GetItem(PdfNamedAction.DecryptString("", 10)) as PdfDictionary;
            if (labels == null)
            {
                labels = new PdfDictionary();
                Catalog.SetItem(PdfNamedAction.DecryptString("", 10), labels);
            }
            PdfArray numbers = new PdfArray();
            labels.SetItem(PdfNamedAction.DecryptString("", 10), numbers);
            PdfObject pagesEntry = Catalog.GetItem(PdfNamedAction.DecryptString("", 10));
            PdfDictionary pagesDictionary = CrossTable.Resolve(pagesEntry) as PdfDictionary;
            PdfArray kids = pagesDictionary.GetItem(PdfNamedAction.DecryptString("", 10)) as PdfArray;
            int pageIndex = 0;
            // For each kid of the root page node this adds a start index and a label; the index
            // grows by the size of that kid's own array. Kids with 3 and 2 entries give 0, label,
            // 3, label.
            for (int i = 0; i < kids.GetCount(); i++)
            {
                PdfPageNumber number = pageNumbers[i];
                // A missing entry is replaced by a default PdfPageNumber, so every kid still gets
                // a label.
                if (number == null)
                {
                    number = new PdfPageNumber();
                }
                numbers.Add(new PdfNumber(pageIndex));
                CosReference kidReference = kids.GetItem(i) as CosReference;
                PdfDictionary kid = CrossTable.Resolve(kidReference) as PdfDictionary;
                PdfArray kidPages = kid.GetItem(PdfNamedAction.DecryptString("", 10)) as PdfArray;
                pageIndex += kidPages.GetCount();
                numbers.Add(((CosObjectHolder)number).GetElement());
            }
        }

        /// <summary>
        /// Reflects the state detected at load time, not the current security settings.
        /// </summary>
        internal override bool IsEncrypted
        {
            get { return wasEncrypted; }
        }

        private void Load(Stream stream)
        {
            // The stream must be readable and seekable, because parsing and later signature reads
            // move around in it.
            if (!stream.CanRead || !stream.CanSeek)
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("", 18), PdfNamedAction.DecryptString("", 18));
            }
            documentStream = stream;
            CrossReferenceTable referenceTable = new CrossReferenceTable();
            SetReferenceTable(referenceTable);
            m_sections = new PdfSectionCollection(this);
            ObjectResolver crossTable = new ObjectResolver(stream, this);
            // When the cross-reference table is not valid, its entries are rebuilt with
            // ObjectStreamReader before the resolver is installed.
            if (!crossTable.GetCrossReferenceTable().isValid)
            {
                ObjectStreamReader reader = new ObjectStreamReader(stream, crossTable.GetCrossReferenceTable());
                Dictionary<long, PdfCrossReferenceTable.XrefEntry> entries = reader.ReadEntries();
                crossTable.GetCrossReferenceTable().LoadEntries(entries, crossTable);
            }
            // The resolver has to be in place before the catalog is created, because CreateCatalog
            // reads the catalog dictionary through CrossTable.
            SetCrossTable(crossTable);
            wasEncrypted = Security.Decrypt(ref password);
            SetCatalog(CreateCatalog());
            // Runs after SetCatalog because GetVersion consults the catalog for a version entry.
            ReadVersion();
            LoadMarkInfo();
        }

        private void LoadMarkInfo()
        {
            // TaggedPdf is only changed when the dictionary exists and holds the key; the value is
            // read as a CosBoolean.
            PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetItem(PdfNamedAction.DecryptString("", 10)) as PdfDictionary;
            if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.DecryptString("", 10)))
            {
                CosBoolean marked = markInfo.GetItem(PdfNamedAction.DecryptString("", 10)) as CosBoolean;
                FileStructure.TaggedPdf = marked.GetValue();
            }
        }

        private void ReadVersion()
        {
            // The LoadFile flag is on only while the version is read at load time.
            FileStructure.LoadFile = true;
            FileStructure.Version = GetVersion(true);
            FileStructure.LoadFile = false;
        }

        private PdfVersion GetVersion(bool loading)
        {
            // Version1_5 is the fallback whenever the header is missing, lacks the expected
            // prefix, has no second token or matches none of the known values.
            PdfVersion version = PdfVersion.Version1_5;
            PdfLexer lexer = new PdfLexer(documentStream);
            lexer.SetPosition(0L);
            string header = lexer.ReadToken();
            string catalogVersion = string.Empty;
            // A catalog version name, stored directly or by reference, is prefixed so it can be
            // compared with the header token.
            if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.DecryptString("", 14)))
            {
                PdfObject versionEntry = Catalog.GetItem(PdfNamedAction.DecryptString("", 14));
                if (versionEntry is CosReference)
                {
                    versionEntry = (versionEntry as CosReference).GetObject();
                }
                catalogVersion = string.Concat(PdfNamedAction.DecryptString("", 14), (versionEntry as PdfName).GetValue());
            }

            if (!header.StartsWith(PdfNamedAction.DecryptString("", 14)))
            {
                return version;
            }
            header = lexer.ReadToken();
            if (header == null)
            {
                return version;
            }
            // When the header token sorts before the catalog value under string.Compare, the
            // catalog value is used, so the later of the two wins.
            if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
            {
                header = catalogVersion;
            }

            if (header == PdfNamedAction.DecryptString("", 14))
            {
                version = PdfVersion.Version1_0;
            }
            else if (header == PdfNamedAction.DecryptString("", 14))
            {
                version = PdfVersion.Version1_1;
            }
            else if (header == PdfNamedAction.DecryptString("", 14))
            {
                version = PdfVersion.Version1_2;
                // Only this version, and only while loading, turns incremental updates off for the
                // document.
                if (loading)
                {
                    FileStructure.IncrementalUpdate = false;
                }
            }
            else if (header == PdfNamedAction.DecryptString("", 14))
            {
                version = PdfVersion.Version1_3;
            }
            else if (header == PdfNamedAction.DecryptString("", 14))
            {
                version = PdfVersion.Version1_4;
            }
            else if (header == PdfNamedAction.DecryptString("", 14))
            {
                version = PdfVersion.Version1_5;
            }
            else if (header == PdfNamedAction.DecryptString("", 14))
            {
                version = PdfVersion.Version1_6;
            }
            else if (header == PdfNamedAction.DecryptString("", 14))
            {
                version = PdfVersion.Version1_7;
            }
            return version;
        }

        private CatalogObject CreateCatalog()
        {
            // The catalog dictionary is wrapped and replaced in PdfObjects by the wrapper, so
            // references to it lead to the CatalogObject.
            CatalogObject catalog = new CatalogObject(this, CrossTable.GetCatalogDictionary());
            PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
            CheckCatalogEntries(catalog);
            return catalog;
        }

        private void CheckCatalogEntries(PdfDictionary catalog)
        {
            // Two catalog entries are checked in turn; each may be direct or referenced, and a
            // matching key in either one sets HasCatalogEntries to true.
            if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 0)))
            {
                if (catalog.GetItem(PdfNamedAction.DecryptString("", 0)) is CosReference)
                {
                    PdfDictionary entry = (catalog.GetItem(PdfNamedAction.DecryptString("", 0)) as CosReference).GetObject() as PdfDictionary;
                    if (entry != null && entry.ContainsKey(PdfNamedAction.DecryptString("", 0)))
                    {
                        HasCatalogEntries = true;
                    }
                }
                else if (catalog.GetItem(PdfNamedAction.DecryptString("", 0)) is PdfDictionary)
                {
                    PdfDictionary entry = catalog.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfDictionary;
                    if (entry.ContainsKey(PdfNamedAction.DecryptString("", 0)) || entry.ContainsKey(PdfNamedAction.DecryptString("", 0)))
                    {
                        HasCatalogEntries = true;
                    }
                }
            }

            // Once a match is found the second check is skipped; this method never sets the flag
            // back to false.
            if (HasCatalogEntries || !catalog.ContainsKey(PdfNamedAction.DecryptString("", 0)))
            {
                return;
            }

            if (catalog.GetItem(PdfNamedAction.DecryptString("", 0)) is CosReference)
            {
                PdfDictionary entry = (catalog.GetItem(PdfNamedAction.DecryptString("", 0)) as CosReference).GetObject() as PdfDictionary;
                if (entry != null && (entry.ContainsKey(PdfNamedAction.DecryptString("", 0)) || entry.ContainsKey(PdfNamedAction.DecryptString("", 0))))
                {
                    HasCatalogEntries = true;
                }
            }
            else if (catalog.GetItem(PdfNamedAction.DecryptString("", 0)) is PdfDictionary)
            {
                PdfDictionary entry = catalog.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfDictionary;
                if (entry.ContainsKey(PdfNamedAction.DecryptString("", 0)) || entry.ContainsKey(PdfNamedAction.DecryptString("", 0)))
                {
                    HasCatalogEntries = true;
                }
            }
        }

        /// <summary>
        /// Returns the resolved form dictionary, or null when the entry is missing or does not
        /// resolve to a dictionary.
        /// </summary>
        internal PdfDictionary GetFormDictionary()
        {
            CatalogObject catalog = Catalog;
            PdfDictionary formDictionary = ObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.DecryptString("", 7))) as PdfDictionary;
            PdfArray items = new PdfArray();
            if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.DecryptString("", 7)))
            {
                items = formDictionary.GetItem(PdfNamedAction.DecryptString("", 7)) as PdfArray;
            }
            if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 7)) && items.GetCount() == 0)
            {
                formDictionary = ObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.DecryptString("", 7))) as PdfDictionary;
            }
            return formDictionary;
        }

        private PdfDictionary GetAttachmentsDictionary()
        {
            CatalogObject catalog = Catalog;
            // Returns null when the catalog entry is missing or does not resolve to a dictionary;
            // Attachments then creates a new collection.
            return ObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.DecryptString("", 2))) as PdfDictionary;
        }

        private void WriteDocument(DocumentWriter writer)
        {
            writer.SetDocument(this);
            // Page labels are written before the cross-reference table so that the updated catalog
            // is part of the output.
            if (pageNumbersChanged)
            {
                WritePageLabels();
            }
            CrossTable.Write(writer);
            DocumentTrailer trailer = new DocumentTrailer(writer);
            SetTrailer(trailer);
        }

        private void CopyOriginal(DocumentWriter writer)
        {
            // The whole stream is read into one array, cast to int, and written ahead of the new
            // data that WriteDocument appends.
            long length = documentStream.Length;
            byte[] data = new byte[length];
            documentStream.Position = 0L;
            documentStream.Read(data, 0, (int)length);
            writer.Write(data);
        }

        /// <summary>
        /// Reads the whole source from position 0, which needs a seekable stream with a known
        /// Length, and drops trailing zero bytes; a 10-byte source whose last 3 bytes are zero
        /// yields a 7-byte MemoryStream.
        /// </summary>
        private Stream TrimStream(Stream source)
        {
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
            data = null;
            MemoryStream result = new MemoryStream();
            result.Write(trimmed, 0, trimmed.Length);
            trimmed = null;
            return result;
        }
}
