/*
 * Loads a PDF from a file path, byte array or stream. The bytes are first copied into memory with
 * trailing zero bytes dropped, then LoadDocument builds the reader, security, catalog, document
 * information, version and tagged state in a fixed order. The properties build attachments, the
 * form, bookmarks, document information and the conformance level on first read and cache them in
 * fields. The signature helpers find signature fields in the form and read signed byte ranges back
 * out of the in-memory copy held in stream. Save either appends to the original bytes or rewrites
 * the whole document through a temporary reader, and ReleaseResources tears the object down at
 * most once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;


internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{


        /// <summary>
        /// Within this part it is only set to true, by CheckRebuildRequired while LoadCatalog runs
        /// during construction. Nothing here clears it again.
        /// </summary>
        internal bool NeedsRebuild
        {
            get { return needsRebuild; }
            set { needsRebuild = value; }
        }


        /// <summary>
        /// The single page number.
        /// </summary>
        public override PdfPageNumber PageNumber
        {
            // Returns the pageNumber field. The setter below appends to the pageNumbers collection
            // instead, so values assigned through this property are read back only through that
            // collection.
            get
            {
                return pageNumber;
            }
            // Each assignment appends rather than replaces, so three assignments leave three
            // entries. The entry at index i is later paired with the i-th child of the page tree
            // in UpdatePageNumbers. The modified flag makes WriteDocument rebuild the number
            // entries on the next save.
            set
            {
                if (pageNumbers == null)
                    pageNumbers = new PdfPageNumberCollection();
                pageNumbersModified = true;
                pageNumbers.Add(value);
            }
        }


        /// <summary>
        /// The password constructors set this after loading has finished. LoadDocument itself takes
        /// the password from outputPath, which those constructors fill before loading.
        /// </summary>
        internal string Password
        {
            get { return password; }
            set { password = value; }
        }


        /// <summary>
        /// Gets the attachments of the pdf document
        /// </summary>
        public override PdfAttachmentCollection Attachments
        {
            // Built on first read and then cached. With no names dictionary in the catalog,
            // CreateAttachments makes an empty collection and hooks it into the catalog. Otherwise
            // the existing dictionary is wrapped with CrossTable and handed to Catalog.akqy.
            get
            {
                if (attachments == null)
                {
                    PdfDictionaryObject names = GetNames();
                    if (names == null)
                    {
                        CreateAttachments();
                    }
                    else
                    {
                        attachments = new PdfAttachmentCollection(names, CrossTable);
                        Catalog.akqy(attachments);
                    }
                }
                return attachments;
            }
        }


        /// <summary>
        /// Gets or sets the color space of the pdf document
        /// </summary>
        public override PdfColorSpace ColorSpace
        {
            // Only GrayScale and CMYK are kept as they are. Any other value, on both read and
            // write, becomes RGB. Assigning any third enum value therefore stores RGB and reads
            // back as RGB.
            get
            {
                if (colorSpace == PdfColorSpace.GrayScale)
                {
                    return colorSpace;
                }
                if (colorSpace == PdfColorSpace.CMYK)
                {
                    return colorSpace;
                }
                return PdfColorSpace.RGB;
            }
            set
            {
                if (value == PdfColorSpace.GrayScale)
                {
                    colorSpace = value;
                    return;
                }
                if (value == PdfColorSpace.CMYK)
                {
                    colorSpace = value;
                    return;
                }
                colorSpace = PdfColorSpace.RGB;
            }
        }


        /// <summary>
        /// The Form getter reads this flag. When the catalog has no form dictionary and the flag is
        /// true, it creates and links a new empty form instead of returning null.
        /// </summary>
        public bool IsLoaded
        {
            get { return isLoaded; }
            set { isLoaded = value; }
        }


        /// <summary>
        /// Gets the form of the pdf document.
        /// </summary>
        public override PdfForm Form
        {
            // Resolution order: the cached form; else a form wrapped around the catalog's form
            // dictionary; else a new empty form when IsLoaded is set; else a one-time scan of page
            // annotations. Any of the first three steps caches its result, so later reads return
            // immediately.
            get
            {
                if (formWidget != null)
                    return formWidget;

                PdfDictionaryObject formDictionary = GetAcroFormDictionary();
                if (formDictionary != null)
                {
                    formWidget = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.akqy(formWidget);
                    // Once a form is built from an existing dictionary, every page that is a
                    // PdfPageWidget gets csv() called, unless the static PdfPageBase.cpj flag is
                    // set. The document is reached through the form's CrossTable.aedv().
                    if (!PdfPageBase.cpj)
                    {
                        LoadedPdfDocument document = formWidget.CrossTable.aedv() as LoadedPdfDocument;
                        for (int i = 0; i < document.Pages.Count; i++)
                        {
                            if (document.Pages[i] is PdfPageWidget)
                            {
                                PdfPageWidget page = document.Pages[i] as PdfPageWidget;
                                page.csv();
                            }
                        }
                    }
                }
                else if (IsLoaded)
                {
                    formWidget = new PdfFormWidget(CrossTable);
                    // The new empty form is stored in the catalog as a reference, so it is written
                    // out with the document, and then passed to Catalog.akqy like a loaded form.
                    Catalog.jey(LanvoDex.Actions.PdfNamedAction.b("", 8), new PdfReferenceObject((IPdfPrimitiveHolder)formWidget));
                    Catalog.akqy(formWidget);
                }

                // The flag is set before the scan, so the page scan runs at most once per document
                // even when it finds no fields and formWidget stays null.
                if (formWidget == null && !formFieldsLoaded)
                {
                    this.formFieldsLoaded = true;
                    GetFormWidgetFieldItemValueFirst();
                }
                return formWidget;
            }
        }


        /// <summary>
        /// A scratch form, fieldsForm, is used only to test whether each terminal annotation
        /// dictionary yields a field through atjr. The real formWidget is created on the first hit,
        /// so a document whose annotations give no fields keeps formWidget null. Every hit adds the
        /// dictionary to TerminalFields and the field to FieldsWidget.
        /// </summary>
        private void GetFormWidgetFieldItemValueFirst()
        {
            PdfFormWidget fieldsForm = new PdfFormWidget(CrossTable);
            PdfField field = null;
            // Returns before any page is touched when the static cpj flag is set. The scratch form
            // has already been created by then but is simply dropped.
            if (PdfPageBase.cpj)
                return;
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageWidget pageWidget = Pages[i] as PdfPageWidget;
                if (pageWidget == null)
                    continue;
                foreach (PdfDictionaryObject teminalField in pageWidget.TerminalAnnotation)
                {
                    field = fieldsForm.FieldsWidget.atjr(teminalField);
                    if (field != null)
                    {
                        if (formWidget == null)
                        {
                            formWidget = new PdfFormWidget(CrossTable);
                            Catalog.akqy(formWidget);
                        }
                        formWidget.TerminalFields.Add(teminalField);
                        formWidget.FieldsWidget.atjr(field);
                    }
                }
            }
        }


        /// <summary>
        /// Gets the bookmarks of the pdf document
        /// </summary>
        public override PdfBookmarkCollection Bookmarks
        {
            // The lookup string is fetched once and used both for the jfb test and for the jeq
            // read. An existing outline entry is resolved through aedw, wrapped with CrossTable
            // and then aqud is called. Otherwise CreateBookmarks builds an empty collection and
            // links it into the catalog. Either way the result is cached.
            get
            {
                string Outlines = LanvoDex.Actions.PdfNamedAction.b("", 13);
                if (bookmarks == null)
                {
                    if (Catalog.jfb(Outlines))
                    {
                        PdfDictionaryObject outlines = PdfReaderWrapper.aedw(Catalog.jeq(Outlines)) as PdfDictionaryObject;
                        bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                        bookmarks.aqud();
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
        /// Created on first call and reused, so every caller shares one SecurityHandler per
        /// document.
        /// </summary>
        internal SecurityHandler GetSecurityHandler()
        {
            if (securityHandler == null)
            {
                securityHandler = new SecurityHandler(this);
            }
            return securityHandler;
        }


        /// <summary>
        /// Gets or sets the cormanceLevel of the pdf document
        /// </summary>
        public override PdfConformanceLevel ConformanceLevel
        {
            // Any cached value other than None is returned without a new scan. Otherwise detection
            // runs in two stages, first the array read into outputIntents and then the XMP packet.
            // Each read that ends at None repeats both stages.
            get
            {
                if (this.conformanceLevel != PdfConformanceLevel.None)
                {
                    return this.conformanceLevel;
                }

                PdfArrayObject outputIntents = this.Catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfArrayObject;
                if (outputIntents != null)
                {
                    // Entries that are not dictionaries are skipped. The first intent that matches
                    // either test sets the level and ends the loop.
                    for (int i = 0; i < outputIntents.akqi(); i++)
                    {
                        PdfDictionaryObject intent = outputIntents.akqh(i) as PdfDictionaryObject;
                        if (intent == null)
                            continue;
                        PdfNameObject subtype = intent.jeq(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfNameObject;
                        if (subtype.aavz() == LanvoDex.Actions.PdfNamedAction.b("", 19))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        // This second test also needs an entry in the document information
                        // dictionary whose string value matches. Only then is the level set to
                        // Pdf_X1A2001.
                        if (subtype.aavz() == LanvoDex.Actions.PdfNamedAction.b("", 19)
                            && DocumentInformation.Dictionary.jfb(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                        {
                            PdfStringObject value = DocumentInformation.Dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfStringObject;
                            if (value.ljo() == LanvoDex.Actions.PdfNamedAction.b("", 19))
                            {
                                this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // With an outputIntents array present, any result other than Pdf_A1B is returned
                // here, None included, and the XMP stage is skipped. A Pdf_A1B result goes on to
                // the XMP stage and can be replaced there.
                if (outputIntents != null && this.conformanceLevel != PdfConformanceLevel.Pdf_A1B)
                {
                    return this.conformanceLevel;
                }

                string Part = "pdfaid:part";
                string Conformance = "pdfaid:conformance";
                bool mConconformance = false;

                // Walks two levels below the XMP root element, the children of each child. The
                // mConconformance flag lets the inner break also end the outer loop.
                System.Xml.XmlElement rootElement = DocumentInformation.XmpMetadata.Xmpmeta;
                foreach (System.Xml.XmlNode node in rootElement.ChildNodes)
                {
                    foreach (System.Xml.XmlNode childNode in node.ChildNodes)
                    {
                        // Attributes are looked up by their prefixed names and are null when
                        // absent. The attribute form of the part and conformance pair is tested
                        // before the element form below.
                        System.Xml.XmlAttribute pdfPartAttribute = childNode.Attributes[Part];
                        System.Xml.XmlAttribute pdfConformanceAttribute = childNode.Attributes[Conformance];

                        if (pdfPartAttribute != null && pdfConformanceAttribute != null
                            && pdfPartAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 19)
                            && pdfConformanceAttribute.Value == LanvoDex.Actions.PdfNamedAction.b("", 19))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            mConconformance = true;
                            break;
                        }

                        // The element-form tests run only when the node's inner XML contains the
                        // marker string. Other nodes move straight on to the next child.
                        if (!childNode.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                            continue;

                        // The two element-form tests are checked in order. A match on this first
                        // one yields Pdf_A1B, so it wins over the next one, which yields Pdf_A1A.
                        if (childNode[Part] != null
                            && childNode[Part].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 19)
                            && childNode[Conformance] != null
                            && childNode[Conformance].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 19))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            mConconformance = true;
                            break;
                        }

                        if (childNode[Part] != null
                            && childNode[Part].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 19)
                            && childNode[Conformance] != null
                            && childNode[Conformance].InnerText == LanvoDex.Actions.PdfNamedAction.b("", 19))
                        {
                            this.conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                            mConconformance = true;
                            break;
                        }
                    }
                    if (mConconformance == true)
                        break;
                }

                // When no XMP node matched, the level is set to None, which also replaces a
                // Pdf_A1B found earlier from outputIntents.
                if (!mConconformance)
                {
                    this.conformanceLevel = PdfConformanceLevel.None;
                }
                return this.conformanceLevel;
            }
            // Because the getter returns any non-None value at once, assigning a level skips
            // detection on every later read. Assigning None makes the next read detect again.
            set
            {
                conformanceLevel = value;
            }
        }


        /// <summary>
        /// Creates a new instance of the PdfDocument class with the specified path to a PDF file.
        /// </summary>
        /// <param name="fileName">The path to a file used to create new PdfDocument.</param>
        public LoadedPdfDocument(string fileName) : this(OpenFile(fileName), true)
        {
            // Chains to the internal constructor with closeInput true: the file is copied into
            // memory and the file stream disposed, so the file is not kept open. isReady lets
            // ReleaseResources close the memory copy, and filePath is where CommitChanges writes
            // back.
            isReady = true;
            filePath = fileName;
        }


        /// <summary>
        /// Creates a new instance of the LoadedPdfDocument class with the specified file and password.
        /// </summary>
        /// <param name="fileName">fileName</param>
        /// <param name="password">password</param>
        public LoadedPdfDocument(string fileName, string password)
            : this(OpenFile(fileName), password)
        {
            // Chains to the public stream-and-password constructor, which puts the password in
            // outputPath before loading. The file stream passed there is copied, not disposed.
            // isReady, Password and filePath are set only after loading has finished.
            isReady = true;
            Password = password;
            filePath = fileName;
        }


        /// <summary>
        /// Creates a new instance of the PdfDocument class.
        /// </summary>
        /// <param name="data">pdf Stream</param>
        public LoadedPdfDocument(byte[] data) : this(CreateStream(data), true)
        {
            // The array is wrapped by CreateStream, copied again by TrimTrailingZeros, and the
            // wrapper is disposed because closeInput is true.
            isReady = true;
        }


        /// <summary>
        /// Creates a new instance of the LoadedPdfDocument class with the specified file and password.
        /// </summary>
        /// <param name="data">pdf byte stream</param>
        /// <param name="password">password</param>
        public LoadedPdfDocument(byte[] data, string password) : this(CreateStream(data), password)
        {
            // Chains to the public stream-and-password constructor, so the password check and
            // loading happen there. This one adds Password and isReady afterwards.
            Password = password;
            isReady = true;
        }



        /// <summary>
        /// buffer is created first; CommitChanges uses it as a save target. Loading works only on
        /// the trimmed in-memory copy, so the input can be disposed before LoadDocument runs.
        /// isReady is left to the calling constructors.
        /// </summary>
        internal LoadedPdfDocument(Stream input, bool closeInput)
        {
            buffer = new MemoryStream();
            if (input == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }

            Stream ms = TrimTrailingZeros(input);
            if (closeInput)
            {
                input.Dispose();
            }

            LoadDocument(ms);
        }


        /// <summary>
        /// Same flow as the constructor above, except the password goes into outputPath before
        /// LoadDocument, because InitializeSecurity reads it from there while loading.
        /// </summary>
        internal LoadedPdfDocument(Stream input, string password, bool closeInput)
        {
            buffer = new MemoryStream();
            if (input == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));

            Stream ms = TrimTrailingZeros(input);
            if (closeInput)
            {
                input.Dispose();
            }
            outputPath = password;
            LoadDocument(ms);
        }



        /// <summary>
        /// Creates a new instance of the PdfDocument class with the specified Stream.
        /// </summary>
        /// <param name="input">A Stream from which to load the pdf document.</param>
        public LoadedPdfDocument(Stream input)
        {
            // The caller's stream is copied and never disposed here; it stays the caller's to
            // close. isReady lets ReleaseResources close the in-memory copy.
            buffer = new MemoryStream();
            if (input == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
            }

            Stream s = TrimTrailingZeros(input);
            LoadDocument(s);
            isReady = true;
        }



        /// <summary>
        /// Creates a new instance of the PdfDocument class with the specified Stream and password.
        /// </summary>
        /// <param name="input">A Stream from which to load the pdf document.</param>
        /// <param name="password">The password required to open the pdf document.</param>
        public LoadedPdfDocument(Stream input, string password)
        {
            // Both null checks run before any byte is read. This constructor does not set isReady
            // itself, so ReleaseResources closes the loaded copy only when a chaining constructor
            // sets that flag.
            buffer = new MemoryStream();
            if (input == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));

            if (password == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));

            outputPath = password;
            Stream s = TrimTrailingZeros(input);
            LoadDocument(s);
        }



        /// <summary>
        /// Close the streams created by spire.pdf library.
        /// </summary>
        ~LoadedPdfDocument()
        {
            // Passes false, so page renderers are not disposed from the finalizer. The stream is
            // still closed when isReady is set, and isDisposed stops a second release.
            ReleaseResources(false);
        }


        /// <summary>
        /// A null name throws ArgumentNullException and a missing file throws ArgumentException. A
        /// file with the read-only attribute is opened with OpenRead straight away. Otherwise a
        /// read open that shares read access is tried first, and an IOException from it falls back
        /// to OpenRead, whose own failure propagates.
        /// </summary>
        private static Stream OpenFile(string fileName)
        {
            if ((fileName == null))
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
            }
            if (!(System.IO.File.Exists(fileName)))
            {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13), LanvoDex.Actions.PdfNamedAction.b("", 13));
            }

            FileInfo fileInfo = new FileInfo(fileName);
            bool fileIsReadOnly = ((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) != 0);
            if (fileIsReadOnly)
            {
                return fileInfo.OpenRead();
            }

            try
            {
                return fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            }
            catch (System.IO.IOException)
            {
            }

            return fileInfo.OpenRead();
        }


        /// <summary>
        /// A null array throws before any stream exists. The MemoryStream wraps the array, and
        /// TrimTrailingZeros copies its bytes before loading.
        /// </summary>
        private static Stream CreateStream(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
            return new MemoryStream(data);
        }


        /// <summary>
        /// Save the document to the original file.
        /// Note: You may lost all data in the original file. Be careful!
        /// </summary>
        public void CommitChanges()
        {
            // stream is the in-memory copy made at load time. It is rewound before the writability
            // check and before either save path runs.
            stream.Position = 0;
            if (!stream.CanWrite)
                throw new PdfException(LanvoDex.Actions.PdfNamedAction.b("", 3));

            PdfWriter pdfWriterFile = new PdfWriter(stream);
            try
            {
                // This is the same test Save uses, minus the version comparison: unchanged
                // encryption state, no pending encryptor change via amek, IncrementalUpdate on and
                // a writable stream. The writer is driven at offset 0, then Save writes back into
                // the loaded stream itself.
                if (Security.Enabled == isEncrypted
                    && !(isEncrypted && Security.Encryptor.amek())
                    && FileStructure.IncrementalUpdate
                    && stream.CanWrite)
                {
                    pdfWriterFile.__n5feceb66ffc86f38d952786c(0L);
                    Save(stream);
                    return;
                }

                // Otherwise the document is saved into buffer. Documents loaded from a stream or
                // byte array have no filePath, so the method ends here with the result only in
                // buffer.
                Save((Stream)buffer);
                if (string.IsNullOrEmpty(filePath))
                {
                    return;
                }

                // FileMode.Open needs the file to still exist, and FileAccess.Write opens it
                // without reading. The int cast on the length limits the copy to lengths that fit
                // in an int.
                FileStream outputStream = new FileStream(filePath, FileMode.Open, FileAccess.Write);
                try
                {
                    int fileLength = (int)stream.Length;
                    stream.Position = 0;

                    byte[] bytesToWrite = new byte[fileLength];
                    stream.Read(bytesToWrite, 0, fileLength);

                    outputStream.Write(bytesToWrite, 0, fileLength);
                    outputStream.Flush();
                }
                finally
                {
                    // The finally block releases the file handle even when Read or Write throws.
                    // The writer is disposed by the outer finally either way.
                    if (outputStream != null)
                    {
                        outputStream.Dispose();
                    }
                }
            }
            finally
            {
                ((IDisposable)pdfWriterFile).Dispose();
            }
        }


        /// <summary>
        /// Checks only the cached formWidget field, not the catalog. When it is empty, a new empty
        /// form is created, linked from the catalog by reference and passed to Catalog.akqy, much
        /// like the IsLoaded branch of Form.
        /// </summary>
        public void CreateFormIfMissing()
        {
            if (formWidget == null)
            {
                formWidget = new PdfFormWidget(CrossTable);
                Catalog.jey(LanvoDex.Actions.PdfNamedAction.b("", 0), new PdfReferenceObject((IPdfPrimitiveHolder)formWidget));
                Catalog.akqy(formWidget);
            }
        }


        /// <summary>
        /// Non-strict check. The flag is passed unchanged to PdfSignatureVerifier.odt.
        /// </summary>
        internal override bool VerifySignature(string signatureName)
        {
            return VerifySignatureCore(signatureName, false);
        }


        /// <summary>
        /// Same lookup and byte-range logic as VerifySignature; only the strict flag handed to the
        /// verifier differs.
        /// </summary>
        internal bool VerifySignatureStrict(string signatureName)
        {
            return VerifySignatureCore(signatureName, true);
        }


        /// <summary>
        /// Null or empty names throw ArgumentException, and a form with no fields throws
        /// ApplicationException before any lookup. The signed bytes come from the in-memory stream
        /// through ReadByteRange. A missing value dictionary returns false, while any exception
        /// inside the try is rethrown as ArgumentException naming the signature.
        /// </summary>
        internal bool VerifySignatureCore(string signatureName, bool strict)
        {
            if (signatureName == null)
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
            if (signatureName == "")
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));

            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null)
            {
                if (form.FieldsWidget == null)
                    throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
                if (form.FieldsWidget.Count == 0)
                    throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
            }

            // A name that matches no signature field throws ApplicationException with the name
            // formatted into the message.
            PdfSignatureFieldWidget signatureField = FindSignatureField(form, signatureName);
            if (signatureField == null)
                throw new ApplicationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 8), signatureName));

            PdfDictionaryObject fieldDictionary = signatureField.Dictionary;
            try
            {
                PdfDictionaryObject signatureValue;
                // The value entry may be stored directly or as an indirect reference. A reference
                // is resolved through ahtp before the cast.
                if (fieldDictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) is PdfReferenceObject)
                    signatureValue = (fieldDictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfReferenceObject).ahtp() as PdfDictionaryObject;
                else
                    signatureValue = fieldDictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfDictionaryObject;

                if (signatureValue == null)
                    return false;

                // The second lookup runs only when the first yields no array.
                PdfArrayObject byteRange = signatureValue.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfArrayObject;
                if (byteRange == null)
                    byteRange = signatureValue.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfArrayObject;

                byte[] signedBytes = ReadByteRange(byteRange);
                // FindNextSignatureField returns the following field, or the same field when it is
                // last. The name test in the next condition stops the same field from being
                // treated as its own successor.
                PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
                PdfDictionaryObject nextDictionary = nextField != null ? nextField.Dictionary : null;

                // Example: with fields [A, B], verifying A finds B; when B's name entry differs
                // from A's, B's range is read if present. The verifier still gets A's value
                // dictionary but B's signed bytes.
                if (nextDictionary != null
                    && nextDictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) != null
                    && (nextDictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfStringObject).ljo() != signatureName)
                {
                    PdfArrayObject nextRange = nextDictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfArrayObject;
                    if (nextRange == null)
                        nextRange = nextDictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfArrayObject;

                    if (nextRange != null)
                    {
                        byte[] nextBytes = ReadByteRange(nextRange);
                        return PdfSignatureVerifier.odt(signatureValue, strict).__n5feceb66ffc86f38d952786c(nextBytes);
                    }
                    // The next field has no usable range, so verification falls back to the
                    // requested field's own signed bytes.
                    return PdfSignatureVerifier.odt(signatureValue, strict).__n5feceb66ffc86f38d952786c(signedBytes);
                }

                return PdfSignatureVerifier.odt(signatureValue, strict).__n5feceb66ffc86f38d952786c(signedBytes);
            }
            catch (Exception)
            {
                // Every exception from the lookup, byte reading or verification, including a
                // failed cast, becomes one ArgumentException, and the original exception is not
                // attached.
                throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 8), signatureName));
            }
        }


        /// <summary>
        /// Scans FieldsWidget in order and returns the first signature field whose
        /// Signature.SignatureName or dictionary string entry equals the name. Fields of other
        /// types are skipped, and null is returned when nothing matches.
        /// </summary>
        private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
        {
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;
                PdfDictionaryObject dictionary = signatureField.Dictionary;
                if (signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName)
                    return signatureField;
                if (dictionary != null
                    && dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 0)) != null
                    && (dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfStringObject).ljo() == signatureName)
                    return signatureField;
            }
            return null;
        }


        /// <summary>
        /// Returns true as soon as any signature field has an array entry holding a dictionary
        /// whose resolved string entry equals the fixed value. Failing that, the result is whether
        /// the catalog dictionary read into permissions contains a given entry. A missing
        /// permissions dictionary gives false.
        /// </summary>
        internal bool HasSignedFields()
        {
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null)
            {
                if (form.FieldsWidget == null)
                    throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
                if (form.FieldsWidget.Count == 0)
                    throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }

            PdfSignatureFieldWidget signatureField = null;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;
                PdfDictionaryObject dictionary = signatureField.Dictionary;
                if (!dictionary.jfb(LanvoDex.Actions.PdfNamedAction.b("", 10)))
                    continue;
                PdfArrayObject references = PdfReaderWrapper.aedw(dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfArrayObject;
                // The foreach casts each array item to PdfDictionaryObject. Items without the
                // inner entry are skipped.
                foreach (PdfDictionaryObject reference in references)
                {
                    if (!reference.jfb(LanvoDex.Actions.PdfNamedAction.b("", 10)))
                        continue;
                    if ((PdfReaderWrapper.aedw(reference.jeq(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfStringObject).ljo() == LanvoDex.Actions.PdfNamedAction.b("", 10))
                        return true;
                }
            }

            // Reached only when no field matched. The catalog entry is resolved through aedw, and
            // anything that is not a dictionary counts as missing.
            PdfDictionaryObject permissions = PdfReaderWrapper.aedw(Catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfDictionaryObject;
            if (permissions == null)
                return false;
            if (permissions.jfb(LanvoDex.Actions.PdfNamedAction.b("", 10)))
                return true;
            return false;
        }


        /// <summary>
        /// Uses the same shape of test as HasSignedFields, but removes each matching field from
        /// FieldsWidget instead of returning. Afterwards it deletes the matching entry, through
        /// jfc, from the catalog dictionary read into permissions.
        /// </summary>
        internal void RemoveSignatureField()
        {
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null)
            {
                if (form.FieldsWidget == null)
                    throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
                if (form.FieldsWidget.Count == 0)
                    throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }

            PdfSignatureFieldWidget signatureField = null;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;
                PdfDictionaryObject dictionary = signatureField.Dictionary;
                if (!dictionary.jfb(LanvoDex.Actions.PdfNamedAction.b("", 9)))
                    continue;
                PdfArrayObject references = PdfReaderWrapper.aedw(dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 9))) as PdfArrayObject;
                // The dictionaries inside the field's array entry are checked one by one. A match
                // removes the whole signature field from FieldsWidget.
                foreach (PdfDictionaryObject reference in references)
                {
                    if (!reference.jfb(LanvoDex.Actions.PdfNamedAction.b("", 9)))
                        continue;
                    if ((PdfReaderWrapper.aedw(reference.jeq(LanvoDex.Actions.PdfNamedAction.b("", 9))) as PdfStringObject).ljo() == LanvoDex.Actions.PdfNamedAction.b("", 9))
                        form.FieldsWidget.Remove(signatureField);
                }
            }

            // The catalog entry is resolved and, when it holds the given key, that key is removed
            // with jfc.
            PdfDictionaryObject permissions = PdfReaderWrapper.aedw(Catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 9))) as PdfDictionaryObject;
            if (permissions.jfb(LanvoDex.Actions.PdfNamedAction.b("", 9)))
                permissions.jfc(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }


        /// <summary>
        /// Matches by dictionary name first, then by Signature.SignatureName. Returns the entry
        /// after the match cast to a signature field, so a following non-signature field gives
        /// null, or the match itself when it is last. Example: [Sig1, Text, Sig2] with Sig1 returns
        /// null. With no match, the last entry cast to a signature field is returned.
        /// </summary>
        private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
        {
            PdfSignatureFieldWidget signatureField = null;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;
                PdfDictionaryObject dictionary = signatureField.Dictionary;
                bool matches = dictionary != null
                    && dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 5)) != null
                    && (dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfStringObject).ljo() == signatureName;
                if (!matches)
                    matches = signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName;
                if (matches)
                {
                    if (i != form.FieldsWidget.Count - 1)
                        return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                    return signatureField;
                }
            }
            return signatureField;
        }


        /// <summary>
        /// Validates like VerifySignatureCore, then tries each matching field in order. A value
        /// whose contents entry is a stream gives null. Otherwise the bytes come from the verifier
        /// built without the strict flag. An exception for one field moves on to the next
        /// candidate, and no success returns null.
        /// </summary>
        internal byte[] GetSignatureContents(string signatureName)
        {
            if (signatureName == null)
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            if (signatureName == "")
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));

            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null)
            {
                if (form.FieldsWidget == null)
                    throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
                if (form.FieldsWidget.Count == 0)
                    throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;
                PdfDictionaryObject dictionary = signatureField.Dictionary;
                bool matches = dictionary != null
                    && dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 3)) != null
                    && (dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfStringObject).ljo() == signatureName;
                if (!matches)
                    matches = signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName;
                if (!matches)
                    continue;

                try
                {
                    PdfDictionaryObject signatureValue;
                    // A value entry held as a reference is resolved through ahtp, as in
                    // VerifySignatureCore.
                    if (dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 3)) is PdfReferenceObject)
                        signatureValue = (dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfReferenceObject).ahtp() as PdfDictionaryObject;
                    else
                        signatureValue = dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfDictionaryObject;

                    IPdfPrimitive contents = signatureValue.jeq(LanvoDex.Actions.PdfNamedAction.b("", 3));
                    if (contents is PdfStreamObject)
                        return null;
                    return PdfSignatureVerifier.odt(signatureValue).__n4b227777d4dd1fc61c6f884f();
                }
                catch
                {
                    continue;
                }
            }
            return null;
        }


        /// <summary>
        /// Unlike GetSignatureContents, this matches only by the dictionary's string entry, not by
        /// Signature.SignatureName. It returns the raw bytes of a string entry through ljt. A
        /// failure on the first matching field is rethrown as ArgumentException, and null is
        /// returned only when no field matches.
        /// </summary>
        internal byte[] GetSignatureDigest(string signatureName)
        {
            if (signatureName == null)
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
            if (signatureName == "")
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));

            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null)
            {
                if (form.FieldsWidget == null)
                    throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
                if (form.FieldsWidget.Count == 0)
                    throw new ApplicationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
            }

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;
                PdfDictionaryObject dictionary = signatureField.Dictionary;
                if (dictionary == null)
                    continue;
                if (dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 19)) == null)
                    continue;
                if ((dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfStringObject).ljo() != signatureName)
                    continue;

                try
                {
                    PdfDictionaryObject signatureValue;
                    if (dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 19)) is PdfReferenceObject)
                        signatureValue = (dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfReferenceObject).ahtp() as PdfDictionaryObject;
                    else
                        signatureValue = dictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfDictionaryObject;

                    return (signatureValue.jeq(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfStringObject).ljt();
                }
                catch
                {
                    throw new ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 19), signatureName));
                }
            }
            return null;
        }


        /// <summary>
        /// The array holds (offset, length) pairs. A first pass sums the lengths to size the
        /// result, and a second pass copies each segment back to back. Example: [0, 100, 300, 50]
        /// gives 150 bytes, file bytes 0–99 followed by 300–349. An odd trailing element is ignored
        /// by the division by two.
        /// </summary>
        private byte[] ReadByteRange(PdfArrayObject byteRange)
        {
            int length = 0;
            for (int i = 0; i < byteRange.akqi() / 2; i++)
            {
                length += (byteRange.akqh(2 * i + 1) as PdfIntegerObject).aavn();
            }

            byte[] bytes = new byte[length];
            int offset = 0;
            for (int i = 0; i < byteRange.akqi() / 2; i++)
            {
                int position = (byteRange.akqh(2 * i) as PdfIntegerObject).aavn();
                int count = (byteRange.akqh(2 * i + 1) as PdfIntegerObject).aavn();
                ReadBytes(bytes, position, offset, count);
                // offset advances by the declared count, not by the number of bytes actually read,
                // so each segment lands at a fixed place in the result.
                offset += count;
            }
            return bytes;
        }


        /// <summary>
        /// Saves and restores the stream position around the read, so callers that rely on the
        /// stream's current position are not disturbed.
        /// </summary>
        private int ReadBytes(byte[] target, int position, int offset, int count)
        {
            long savedPosition = stream.Position;
            stream.Seek((long)position, SeekOrigin.Begin);
            int read = stream.Read(target, offset, count);
            stream.Seek(savedPosition, SeekOrigin.Begin);
            return read;
        }


        /// <summary>
        /// Always replaces the cached collection with a new empty one, then calls Catalog.akri and
        /// passes the collection to Catalog.akrb().rep.
        /// </summary>
        public PdfAttachmentCollection CreateAttachments()
        {
            attachments = new PdfAttachmentCollection();
            Catalog.akri();
            Catalog.akrb().rep(attachments);
            return attachments;
        }


        /// <summary>
        /// Replaces the cached bookmarks and stores a reference to the new empty collection in the
        /// catalog, so it is written out on save.
        /// </summary>
        public PdfBookmarkCollection CreateBookmarks()
        {
            bookmarks = new PdfBookmarkCollection();
            Catalog.jey(LanvoDex.Actions.PdfNamedAction.b("", 17), new PdfReferenceObject((IPdfPrimitiveHolder)bookmarks));
            return bookmarks;
        }


        /// <summary>
        /// cmc runs first on every save. The append path needs the same conditions as CommitChanges
        /// plus a version read without side effects that equals FileStructure.Version. Changing
        /// Version therefore forces a full rewrite.
        /// </summary>
        public override void Save(Stream output)
        {
            PdfReaderWrapper crossTable = null;
            PdfWriter writer = new PdfWriter(output);
            try
            {
                cmc();
                if (Security.Enabled == isEncrypted
                    && !(isEncrypted && Security.Encryptor.amek())
                    && FileStructure.IncrementalUpdate
                    && ReadVersion(false) == FileStructure.Version)
                {
                    // The append path writes the original bytes unchanged, marks the document
                    // saved, then writes the document after them.
                    WriteOriginalBytes(writer);
                    isSaved = true;
                    WriteDocument(writer);
                    return;
                }

                // The full rewrite swaps in a fresh reader built from the current one's aedu and
                // aeeb and calls its aedw with this document. The finally block restores the
                // original reader even when writing throws, so the loaded document keeps working
                // after the save.
                crossTable = CrossTable;
                this.clq(new PdfReaderWrapper(crossTable.aedu(), crossTable.aeeb()));
                CrossTable.aedw((PdfDocumentBase)this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    this.clq(crossTable);
                }
            }
            finally
            {
                ((IDisposable)writer).Dispose();
            }
        }


        /// <summary>
        /// An empty list returns before the form is touched. Otherwise a form is created if needed,
        /// and each field is added with its page through Form.Fields.eva in list order.
        /// </summary>
        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
        {
            if (fields.Count <= 0)
                return;
            if (Form == null)
                CreateFormIfMissing();
            for (int i = 0; i < fields.Count; i++)
            {
                PdfField field = fields[i];
                Form.Fields.eva(field, page);
            }
        }


        /// <summary>
        /// Cloning is left entirely to the page collection's atks.
        /// </summary>
        internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayObject> references)
        {
            PdfPageBase pb = this.Pages.atks(document, page, references);
            return pb;
        }


        /// <summary>
        /// Usually already filled by SyncDocumentInformation during loading. Otherwise the
        /// trailer's information entry is resolved, and the base implementation is used when it is
        /// missing or is not a dictionary.
        /// </summary>
        public override PdfDocumentInformation DocumentInformation
        {
            get
            {
                if (documentInformation != null)
                {
                    return documentInformation;
                }

                PdfDictionaryObject trailer = CrossTable.aedy();
                PdfDictionaryObject documentInfoDict = PdfReaderWrapper.aedw(trailer.jeq(LanvoDex.Actions.PdfNamedAction.b("", 2))) as PdfDictionaryObject;
                if (documentInfoDict == null)
                {
                    documentInformation = base.DocumentInformation;
                }
                else
                {
                    documentInformation = new PdfDocumentInformation(documentInfoDict, this.Catalog);
                }
                return documentInformation;
            }
        }


        /// <summary>
        /// Creates an empty form when the getter finds none, then returns Form, which by then holds
        /// the cached form.
        /// </summary>
        internal override PdfForm GetForm()
        {
            PdfFormWidget form = Form as PdfFormWidget;
            if (form == null)
                CreateFormIfMissing();
            return Form;
        }


        /// <summary>
        /// 清除释放非托管资源
        /// </summary>
        public override void Dispose2()
        {
            // SuppressFinalize stops the finalizer from calling ReleaseResources again. isDisposed
            // would make such a second call a no-op anyway.
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// isDisposed is set before any work, so a later call from the finalizer or from Dispose2
        /// returns at once, even if this one threw. Page renderers are disposed only on an explicit
        /// dispose. The stream is closed only when isReady is set, while the cached references are
        /// cleared on both paths.
        /// </summary>
        private void ReleaseResources(bool disposing)
        {
            if (isDisposed)
                return;
            isDisposed = true;

            if (disposing)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase pb = Pages[i];
                    PdfPageRenderer PR = pb.RenderPage;
                    if (PR != null)
                        PR.Dispose();
                }
            }

            if (isReady && stream != null)
            {
                stream.Close();
                stream.Dispose();
            }

            stream = null;
            formWidget = null;
            MPages = null;
            bookmarks = null;
        }


        /// <summary>
        /// Sections are cleared before the base close runs, and Dispose is called last.
        /// </summary>
        public override void Close(bool releaseStreams)
        {
            m_sections = null;
            base.Close(releaseStreams);
            Dispose();
        }


        /// <summary>
        /// Creates a shallow copy of the System.Object.
        /// </summary>
        /// <returns>A shallow copy of the System.Object.</returns>
        public override Object Clone()
        {
            // MemberwiseClone copies only references: the copy shares stream, CrossTable and every
            // cached collection with the original. Releasing either one closes the stream the
            // other still points to.
            return this.MemberwiseClone();
        }


        /// <summary>
        /// Creates the catalog's names dictionary when it is missing, and always replaces its
        /// limits array with a new one. For each child of the page tree it appends the first page
        /// index of that child, then that child's number entry, with a default PdfPageNumber
        /// standing in for a null entry. Children with 3 and 2 pages give [0, n0, 3, n1].
        /// </summary>
        internal void UpdatePageNumbers()
        {
            PdfDictionaryObject Names = Catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfDictionaryObject;

            if (Names == null)
            {
                Names = new PdfDictionaryObject();
                Catalog.jep(LanvoDex.Actions.PdfNamedAction.b("", 14), Names);
            }

            PdfArrayObject Limits = new PdfArrayObject();
            Names.jep(LanvoDex.Actions.PdfNamedAction.b("", 14), Limits);
            IPdfPrimitive pagesEntry = Catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 14));
            PdfDictionaryObject pages = CrossTable.aeed(pagesEntry) as PdfDictionaryObject;
            PdfArrayObject Kids = pages.jeq(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfArrayObject;
            int firstIndexDest = 0;
            for (int index = 0; index < Kids.akqi(); index++)
            {
                PdfPageNumber number = pageNumbers[index];
                if (number == null)
                    number = new PdfPageNumber();
                Limits.__n4e07408562bedb8b60ce05c1(new PdfIntegerObject(firstIndexDest));
                PdfReferenceObject kidReference = Kids.akqh(index) as PdfReferenceObject;
                PdfDictionaryObject Kid = CrossTable.aeed(kidReference) as PdfDictionaryObject;
                PdfArrayObject PageArray = Kid.jeq(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfArrayObject;
                // The running index grows by the child's page array count after its start index
                // has been appended, so it becomes the start index of the next child.
                firstIndexDest = firstIndexDest + PageArray.akqi();
                Limits.__n4e07408562bedb8b60ce05c1(((IPdfPrimitiveHolder)number).__n5feceb66ffc86f38d952786c());
            }
        }


        /// <summary>
        /// Set once, in LoadDocument, from the return value of InitializeSecurity.
        /// </summary>
        internal override bool IsEncrypted
        {
            get { return isEncrypted; }
        }


        /// <summary>
        /// The input must be readable and seekable, or ArgumentException is thrown. The reader is
        /// built first; when its aedt().glj is false, the cross-reference entries are rebuilt by
        /// PdfXRefReader scanning the input. Security is set up before the catalog loads, because
        /// InitializeSecurity installs the encryptor on CrossTable. Document information is synced
        /// next, since it needs both isEncrypted and the catalog.
        /// </summary>
        private void LoadDocument(Stream input)
        {
            if (!input.CanRead)
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3), LanvoDex.Actions.PdfNamedAction.b("", 3));
            if (!input.CanSeek)
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3), LanvoDex.Actions.PdfNamedAction.b("", 3));

            stream = input;
            PdfFileStructureState X = new PdfFileStructureState();
            this.clq(X);
            m_sections = new PdfSectionCollection(this);
            PdfReaderWrapper reader = new PdfReaderWrapper(input, (PdfDocumentBase)this);
            if (!(reader.aedt().glj))
            {
                PdfXRefReader xrefReader = new PdfXRefReader(input, reader.aedt());
                var entries = xrefReader.gmr();
                reader.aedt().gls(entries, reader);
            }
            this.clq(reader);
            isEncrypted = InitializeSecurity();
            this.clq(LoadCatalog());
            SyncDocumentInformation();
            LoadFileVersion();
            LoadTaggedState();

            if (Catalog.jfb(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                PdfBooleanObject flag = Catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfBooleanObject;
                if (flag != null && flag.yqf())
                {
                    HandleCatalogFlag();
                }
            }
        }


        private void HandleCatalogFlag()
        {
        }


        /// <summary>
        /// Reads a dictionary from CrossTable.aedq(), the same object LoadCatalog wraps. When that
        /// dictionary holds the flag entry, its boolean value is copied into
        /// FileStructure.TaggedPdf.
        /// </summary>
        private void LoadTaggedState()
        {
            PdfDictionaryObject dict = CrossTable.aedq().jeq(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfDictionaryObject;
            if (dict != null)
            {
                if (dict.jfb(LanvoDex.Actions.PdfNamedAction.b("", 0)))
                {
                    PdfBooleanObject b = dict.jeq(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfBooleanObject;
                    FileStructure.TaggedPdf = b.yqf();
                }
            }
        }


        /// <summary>
        /// LoadFile is true only while the version is read. Passing true lets ReadVersion switch
        /// off IncrementalUpdate for the Version1_2 case.
        /// </summary>
        private void LoadFileVersion()
        {
            FileStructure.LoadFile = true;
            FileStructure.Version = ReadVersion(true);
            FileStructure.LoadFile = false;
        }

        /// <summary>
        /// Starts from Version1_5, which is returned whenever the header lacks the expected prefix,
        /// the next token is missing, or no string matches. When the catalog names a version that
        /// sorts after the header's under string.Compare, the catalog's value is used instead.
        /// </summary>
        private PdfVersion ReadVersion(bool loading)
        {
            PdfVersion ver = PdfVersion.Version1_5;
            PdfStreamReader X = new PdfStreamReader(stream);
            X.abyl(0L);
            string sVer = X.abyn();
            string v = string.Empty;
            if (this.Catalog != null)
            {
                if (this.Catalog.jfb(LanvoDex.Actions.PdfNamedAction.b("", 6)))
                {
                    IPdfPrimitive version = this.Catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 6));
                    if (version is PdfReferenceObject)
                    {
                        version = ((PdfReferenceObject)version).ahtp();
                    }
                    v = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 6), (version as PdfNameObject).aavz());
                }
            }

            if (!sVer.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 6)))
                return ver;
            sVer = X.abyn();
            if (sVer == null)
                return ver;
            if (v != string.Empty && string.Compare(sVer, v) < 0)
            {
                sVer = v;
            }

            if (sVer == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                ver = PdfVersion.Version1_0;
            }
            else if (sVer == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                ver = PdfVersion.Version1_1;
            }
            else if (sVer == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                ver = PdfVersion.Version1_2;
                // Only while loading does this case switch off incremental updates. Save and
                // CommitChanges then take the full rewrite path for such files.
                if (loading)
                    FileStructure.IncrementalUpdate = false;
            }
            else if (sVer == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                ver = PdfVersion.Version1_3;
            }
            else if (sVer == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                ver = PdfVersion.Version1_4;
            }
            else if (sVer == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                ver = PdfVersion.Version1_5;
            }
            else if (sVer == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                ver = PdfVersion.Version1_6;
            }
            else if (sVer == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                ver = PdfVersion.Version1_7;
            }
            return ver;
        }


        /// <summary>
        /// The catalog dictionary from CrossTable.aedq() is wrapped in a PdfObjectContext. The pair
        /// is registered with PdfObjects.jfq before the rebuild check runs on the wrapper.
        /// </summary>
        private PdfObjectContext LoadCatalog()
        {
            PdfObjectContext streamOffset = new PdfObjectContext(this, CrossTable.aedq());
            PdfObjects.jfq(CrossTable.aedq(), streamOffset);
            PdfDictionaryObject dict = streamOffset;
            if (dict != null)
                CheckRebuildRequired(dict);
            return streamOffset;
        }


        /// <summary>
        /// Two passes over catalog entries, each entry either an indirect reference resolved
        /// through ahtp or a direct dictionary. A matching nested entry sets NeedsRebuild. The
        /// second pass runs only when the first set nothing, and only when the catalog holds its
        /// entry.
        /// </summary>
        private void CheckRebuildRequired(PdfDictionaryObject catalog)
        {
            if (catalog.jfb(LanvoDex.Actions.PdfNamedAction.b("", 8)))
            {
                if (catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) is PdfReferenceObject)
                {
                    PdfReferenceObject entry = catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfReferenceObject;
                    PdfDictionaryObject item = entry.ahtp() as PdfDictionaryObject;
                    if (item != null && item.jfb(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                    {
                        NeedsRebuild = true;
                    }
                }
                else if (catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) is PdfDictionaryObject)
                {
                    PdfDictionaryObject item = catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfDictionaryObject;
                    if (item.jfb(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                    {
                        NeedsRebuild = true;
                    }
                    else if (item.jfb(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                    {
                        NeedsRebuild = true;
                    }
                }
            }

            if (NeedsRebuild)
                return;
            if (!catalog.jfb(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                return;

            if (catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) is PdfReferenceObject)
            {
                PdfReferenceObject entry = catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfReferenceObject;
                PdfDictionaryObject item = entry.ahtp() as PdfDictionaryObject;
                if (item == null)
                    return;
                if (item.jfb(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                {
                    NeedsRebuild = true;
                }
                else if (item.jfb(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                {
                    NeedsRebuild = true;
                }
            }
            else if (catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) is PdfDictionaryObject)
            {
                PdfDictionaryObject item = catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfDictionaryObject;
                if (item.jfb(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                {
                    NeedsRebuild = true;
                }
                else if (item.jfb(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                {
                    NeedsRebuild = true;
                }
            }
        }

        /// <summary>
        /// Finds the information dictionary through the trailer. A direct dictionary is wrapped in
        /// a new reference, resolved and passed to CrossTable.aedx().jfr. For encrypted files with
        /// XMP metadata, each present information string that differs from a non-empty XMP value is
        /// overwritten with the XMP value. Finally the cached DocumentInformation is built and
        /// registered through PdfObjects.jfq.
        /// </summary>
        private void SyncDocumentInformation()
        {
            PdfDictionaryObject pg = null;
            IPdfPrimitive q = CrossTable.aedy().jeq(LanvoDex.Actions.PdfNamedAction.b("", 15));
            if (q != null)
            {
                if (q is PdfReferenceObject)
                {
                    pg = PdfReaderWrapper.aedw(q) as PdfDictionaryObject;
                }
                else
                {
                    PdfReferenceObject nd = new PdfReferenceObject(q);
                    pg = PdfReaderWrapper.aedw(nd) as PdfDictionaryObject;
                    CrossTable.aedx().jfr(pg);
                }
            }

            if (pg != null && isEncrypted && Catalog.akrh() != null)
            {
                XmpMetadata mXmpMetadata = Catalog.akrh();

                if (pg.jfb(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    && mXmpMetadata.PDFSchema != null
                    && mXmpMetadata.PDFSchema.ahtc() != string.Empty
                    && mXmpMetadata.PDFSchema.ahtc() != (pg.jeq(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfStringObject).ljo())
                {
                    pg.jep(LanvoDex.Actions.PdfNamedAction.b("", 15), new PdfStringObject(mXmpMetadata.PDFSchema.ahtc()));
                }

                if (pg.jfb(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    && mXmpMetadata.DublinCoreSchema.odj().afwh() != null
                    && mXmpMetadata.DublinCoreSchema.odj().afwh()[0] != string.Empty
                    && mXmpMetadata.DublinCoreSchema.odj().afwh()[0] != (pg.jeq(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfStringObject).ljo())
                {
                    pg.jep(LanvoDex.Actions.PdfNamedAction.b("", 15), new PdfStringObject(mXmpMetadata.DublinCoreSchema.odj().afwh()[0]));
                }

                if (pg.jfb(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    && mXmpMetadata.DublinCoreSchema != null
                    && mXmpMetadata.DublinCoreSchema.odr().akoc() != string.Empty
                    && mXmpMetadata.DublinCoreSchema.odr().akoc() != (pg.jeq(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfStringObject).ljo())
                {
                    pg.jep(LanvoDex.Actions.PdfNamedAction.b("", 15), new PdfStringObject(mXmpMetadata.DublinCoreSchema.odr().akoc()));
                }

                if (pg.jfb(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    && mXmpMetadata.BasicSchema != null
                    && mXmpMetadata.BasicSchema.aknv() != string.Empty
                    && mXmpMetadata.BasicSchema.aknv() != (pg.jeq(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfStringObject).ljo())
                {
                    pg.jep(LanvoDex.Actions.PdfNamedAction.b("", 15), new PdfStringObject(mXmpMetadata.BasicSchema.aknv()));
                }

                if (pg.jfb(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    && mXmpMetadata.BasicSchema != null)
                {
                    System.DateTime mDateTimeCreation = mXmpMetadata.BasicSchema.aknw();
                    // DateTime.ToString() never returns an empty string, so only the comparison
                    // with the stored string decides. The value written back uses the format
                    // string, not the default format used in that comparison.
                    if (mDateTimeCreation.ToString() != string.Empty
                        && mXmpMetadata.BasicSchema.aknw().ToString() != (pg.jeq(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfStringObject).ljo())
                    {
                        System.DateTime creation = mXmpMetadata.BasicSchema.aknw();
                        pg.jep(LanvoDex.Actions.PdfNamedAction.b("", 15), new PdfStringObject(creation.ToString(LanvoDex.Actions.PdfNamedAction.b("", 15))));
                    }
                }

                if (pg.jfb(LanvoDex.Actions.PdfNamedAction.b("", 15))
                    && mXmpMetadata.BasicSchema != null)
                {
                    System.DateTime mDateTimeLast_Modified = mXmpMetadata.BasicSchema.akny();
                    if (mDateTimeLast_Modified.ToString() != string.Empty
                        && mXmpMetadata.BasicSchema.akny().ToString() != (pg.jeq(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfStringObject).ljo())
                    {
                        System.DateTime modified = mXmpMetadata.BasicSchema.akny();
                        pg.jep(LanvoDex.Actions.PdfNamedAction.b("", 15), new PdfStringObject(modified.ToString(LanvoDex.Actions.PdfNamedAction.b("", 15))));
                    }
                }
            }

            if (pg != null)
            {
                // Runs whether or not the document is encrypted. The dictionary, whether or not it
                // was synced above, backs the cached DocumentInformation, and the
                // DocumentInformation getter then returns it without looking at the trailer again.
                documentInformation = new PdfDocumentInformation(pg, Catalog);
                PdfObjects.jfq(pg, ((IPdfPrimitiveHolder)documentInformation).__n5feceb66ffc86f38d952786c());
            }
        }


        /// <summary>
        /// Returns false without touching anything when CrossTable.aeeb() is null. A null password
        /// becomes an empty string. The trailer entry must exist, and its first element, if it is a
        /// string, is passed with the password to the encryptor's amds. A rejected password throws
        /// PdfDocumentException. On success the encryptor is installed both in a new PdfSecurity
        /// and on CrossTable.
        /// </summary>
        private bool InitializeSecurity()
        {
            bool ret = false;
            PdfDictionaryObject trailer = CrossTable.aedy();
            PdfDictionaryObject oDictionary = CrossTable.aeeb();
            if (oDictionary == null)
                return ret;

            if (outputPath == null)
                outputPath = string.Empty;

            IPdfPrimitive fo = trailer.jeq(LanvoDex.Actions.PdfNamedAction.b("", 14));
            if (fo == null)
                throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));

            PdfArrayObject xArray = fo as PdfArrayObject;
            // A first element that is not a string is passed on as null.
            PdfStringObject userPassword = xArray.akqh(0) as PdfStringObject;
            ret = true;
            PdfEncryptorBuilder encryptor = new PdfEncryptorBuilder();
            if (oDictionary.jfb(LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                encryptor.amem((oDictionary.jeq(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfBooleanObject).yqf());
            }
            encryptor.amem(oDictionary);
            if (!encryptor.amds(outputPath, userPassword))
            {
                throw new PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));
            }

            oDictionary.jew(false);
            PdfSecurity sec = new PdfSecurity();
            sec.Encryptor = encryptor;
            this.clq(sec);
            CrossTable.aedp(encryptor);
            return ret;
        }


        /// <summary>
        /// Resolves the catalog's form entry and reads its fields array when it has one. When that
        /// array is absent or empty and the catalog has the entry, the dictionary is resolved again
        /// from the catalog. The result may be null, which the Form getter handles.
        /// </summary>
        private PdfDictionaryObject GetAcroFormDictionary()
        {
            PdfObjectContext catalog = Catalog;
            PdfDictionaryObject form = PdfReaderWrapper.aedw(catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfDictionaryObject;
            PdfArrayObject fields = new PdfArrayObject();
            if (form != null && form.jfb(LanvoDex.Actions.PdfNamedAction.b("", 10)))
            {
                fields = form.jeq(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfArrayObject;
            }
            if (catalog.jfb(LanvoDex.Actions.PdfNamedAction.b("", 10)) && fields.akqi() == 0)
            {
                form = PdfReaderWrapper.aedw(catalog.jeq(LanvoDex.Actions.PdfNamedAction.b("", 10))) as PdfDictionaryObject;
            }
            return form;
        }


        /// <summary>
        /// Resolves a catalog entry through aedw. Anything that is not a dictionary yields null,
        /// which makes Attachments create a fresh collection.
        /// </summary>
        private PdfDictionaryObject GetNames()
        {
            PdfObjectContext a = Catalog;
            PdfDictionaryObject names = PdfReaderWrapper.aedw(a.jeq(LanvoDex.Actions.PdfNamedAction.b("", 15))) as PdfDictionaryObject;
            return names;
        }


        /// <summary>
        /// The document is written through writer.abyd first. Page number entries are rebuilt only
        /// after the PageNumber setter has been used. The cross-reference table is written with
        /// CrossTable.aedz, and a new trailer writer is installed through clq.
        /// </summary>
        private void WriteDocument(PdfWriter writer)
        {
            writer.abyd((PdfDocumentBase)this);
            if (pageNumbersModified)
            {
                UpdatePageNumbers();
            }
            CrossTable.aedz(writer);
            PdfTrailerWriter oaf = new PdfTrailerWriter(writer);
            this.clq(oaf);
        }


        /// <summary>
        /// Copies the whole loaded stream from offset 0 into one array and writes it out, so an
        /// appended save starts with the original file untouched. The int cast limits this to
        /// lengths that fit in an int.
        /// </summary>
        private void WriteOriginalBytes(PdfWriter writer)
        {
            long fileLenght = this.stream.Length;
            byte[] bytes = new byte[fileLenght];
            stream.Position = 0;
            stream.Read(bytes, 0, (int)fileLenght);
            writer.abyd(bytes);
        }

        /// <summary>
        /// Reads the whole source from offset 0, so the source must report Length, then scans
        /// backward past trailing zero bytes. Example: 10 bytes ending in 3 zeros gives a 7-byte
        /// MemoryStream. Write leaves the new stream's position at its end, and ReadVersion later
        /// seeks to 0 itself.
        /// </summary>
        private System.IO.Stream TrimTrailingZeros(System.IO.Stream source)
        {
            byte[] bytes = new byte[source.Length];
            source.Position = 0L;
            source.Read(bytes, 0, bytes.Length);
            int length = bytes.Length - 1;
            while (bytes[length] == 0)
            {
                length--;
            }
            byte[] fileByte = new byte[length + 1];
            System.Array.Copy(bytes, fileByte, length + 1);
            bytes = null;
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            ms.Write(fileByte, 0, fileByte.Length);
            fileByte = null;
            return ms;
        }
}
