/*
 * Loads a PDF from a path, byte array or stream into a private in-memory copy, parses its
 * cross-reference table (rebuilding it by scanning when it is invalid), decrypts it and wraps its
 * catalog. It then exposes lazily created attachments, form, bookmarks and page numbers that
 * register themselves in that catalog. Saving either appends new objects after a verbatim copy of
 * the loaded bytes, or rewrites the whole document through a temporary cross table that is swapped
 * back afterwards. Signature checks read the signed byte ranges straight from the held stream and
 * require the last range to end at the stream's end. The held stream, saveStream, form and Catalog
 * are shared across the loading, saving and signature members, and ReleaseResources clears them,
 * so members that use them stop working after Dispose or Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
        /// <summary>
        /// Read back by InspectCatalog so that its second group of checks is skipped once the first
        /// group has already set the flag.
        /// </summary>
        internal bool GetPendingSave()
        {
            return pendingSave;
        }

        /// <summary>
        /// InspectCatalog only ever passes true here, during loading, whenever one of its catalog
        /// checks matches.
        /// </summary>
        internal void SetPendingSave(bool value)
        {
            pendingSave = value;
        }

        /// <summary>
        /// Returns the stored field as it is; unlike AddPageNumber it never creates anything and
        /// does not touch pageNumbers.
        /// </summary>
        public override PdfPageNumber CurrentPageNumber()
        {
            return currentPageNumber;
        }

        /// <summary>
        /// The collection is created on the first call. Every call also raises pageNumbersAdded,
        /// which makes each later WriteDocument rebuild the page numbering through BuildPageTree
        /// before the cross table is written. BuildPageTree reads the entries by index, one for
        /// each child of the page tree root.
        /// </summary>
        public override void AddPageNumber(PdfPageNumber pageNumber)
        {
            if (pageNumbers == null)
            {
                pageNumbers = new PdfPageNumberCollection();
            }

            // The flag is never lowered by the members shown, so once a page number has been
            // added, every save repeats the rebuild.
            pageNumbersAdded = true;
            pageNumbers.Add(pageNumber);
        }

        internal string GetLoadedPath()
        {
            return loadedPath;
        }

        internal void SetLoadedPath(string value)
        {
            loadedPath = value;
        }

        /// <summary>
        /// Resolves attachments once and then returns the cached collection. When the catalog has
        /// an embedded-files dictionary, that dictionary is wrapped together with CrossTable and
        /// registered back on the catalog. Otherwise CreateAttachments builds an empty collection
        /// and hooks it into the catalog's names dictionary, so a later save writes whatever the
        /// caller adds to it.
        /// </summary>
        public override PdfAttachmentCollection GetAttachments()
        {
            if (attachments == null)
            {
                IPdfDictionary embeddedFiles = GetEmbeddedFiles();
                if (embeddedFiles == null)
                {
                    CreateAttachments();
                }
                else
                {
                    attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
                    Catalog.SetAttachments(attachments);
                }
            }
            return attachments;
        }

        /// <summary>
        /// Only GrayScale, RGB and CMYK are reported as they are; any other stored value reads back
        /// as RGB, so callers always get one of the three.
        /// </summary>
        public override PdfColorSpace GetColorSpace()
        {
            if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            {
                return colorSpace;
            }
            return PdfColorSpace.RGB;
        }

        public override void SetColorSpace(PdfColorSpace value)
        {
            // Unsupported values are stored as RGB, matching the fallback in GetColorSpace. For
            // example, a value outside the three cases leaves the document in RGB rather than
            // being rejected.
            switch (value)
            {
                case PdfColorSpace.GrayScale:
                case PdfColorSpace.RGB:
                case PdfColorSpace.CMYK:
                    colorSpace = value;
                    break;
                default:
                    colorSpace = PdfColorSpace.RGB;
                    break;
            }
        }

        /// <summary>
        /// GetFormWidget consults this flag when the catalog has no form dictionary, and it creates
        /// a new empty form only while the flag is true.
        /// </summary>
        public bool GetDirtyFlag()
        {
            return dirtyFlag;
        }

        public void SetDirtyFlag(bool value)
        {
            dirtyFlag = value;
        }

        /// <summary>
        /// Builds the form once and caches it in form. An existing form dictionary is wrapped if
        /// one is found; failing that, a dirty document gets a fresh form registered in the
        /// catalog; failing both, the page annotations are scanned once for field widgets. Only a
        /// form wrapped from an existing dictionary then has its need-appearances setting copied
        /// from that dictionary. The result can still be null when the document has neither a form
        /// nor field annotations.
        /// </summary>
        public override PdfForm GetFormWidget()
        {
            if (form == null)
            {
                // FindPageTreeNode supplies the existing dictionary that is wrapped here, or null
                // when the catalog yields none.
                IPdfDictionary formDictionary = FindPageTreeNode();
                if (formDictionary != null)
                {
                    form = new PdfFormWidget(formDictionary, CrossTable);
                    Catalog.SetForm(form);
                }
                else if (GetDirtyFlag())
                {
                    form = new PdfFormWidget(CrossTable);
                    // Stores an indirect reference to the new form in the catalog so that the form
                    // object is written with the document on save.
                    Catalog.SetProperty(PdfNamedAction.b("", 11), new PdfReferenceHolder((IPdfWrapper)form));
                    Catalog.SetForm(form);
                }

                // formFromAnnotations limits the annotation scan to at most one run; without it,
                // every call on a document with no fields would walk all pages again.
                if (form == null && !formFromAnnotations)
                {
                    formFromAnnotations = true;
                    BuildFormFromAnnotations();
                }

                if (formDictionary != null && form != null)
                {
                    // The entry is used only when it is a PdfBoolean. A missing entry, or one of
                    // another type, leaves need-appearances false instead of failing on the cast.
                    if (formDictionary.ContainsKey(PdfNamedAction.b("", 11)) && formDictionary.Get(PdfNamedAction.b("", 11)) is PdfBoolean)
                    {
                        form.SetNeedAppearances((formDictionary.Get(PdfNamedAction.b("", 11)) as PdfBoolean).GetValue());
                    }
                    else
                    {
                        form.SetNeedAppearances(false);
                    }
                }
            }
            return form;
        }

        /// <summary>
        /// Turns widget annotations on loaded pages into form fields when the catalog has no form.
        /// scratchForm only acts as a factory through its FieldsWidget.CreateField. The real form
        /// is created and registered in the catalog on the first annotation that yields a field, so
        /// a document without field annotations keeps form null. The static
        /// PdfPageBase.SkipAnnotationFields switch turns the whole scan off.
        /// </summary>
        private void BuildFormFromAnnotations()
        {
            PdfFormWidget scratchForm = new PdfFormWidget(CrossTable);
            LanvoDex.Fields.PdfField field = null;
            if (PdfPageBase.SkipAnnotationFields)
            {
                return;
            }

            for (int i = 0; i < Pages.Count; i++)
            {
                // Only PdfPageWidget pages expose TerminalAnnotation, so pages of any other type
                // are passed over.
                if (!(Pages[i] is PdfPageWidget))
                {
                    continue;
                }
                PdfPageWidget page = Pages[i] as PdfPageWidget;
                foreach (IPdfDictionary annotation in page.TerminalAnnotation)
                {
                    // CreateField returns null for annotations it does not turn into a field, and
                    // those annotations are skipped.
                    field = scratchForm.FieldsWidget.CreateField(annotation);
                    if (field == null)
                    {
                        continue;
                    }

                    if (form == null)
                    {
                        form = new PdfFormWidget(CrossTable);
                        Catalog.SetForm(form);
                    }

                    // The raw annotation dictionary and its field object are added together, so
                    // TerminalFields and FieldsWidget grow in the same order.
                    form.TerminalFields.Add(annotation);
                    form.FieldsWidget.AddField(field);
                }
            }
        }

        /// <summary>
        /// On the first call, if the catalog has an outline entry, the existing outline is
        /// dereferenced, wrapped and loaded. If the catalog has no such entry, a new empty
        /// collection is created and registered by CreateBookmarks. Either way the collection is
        /// cached in bookmarks and returned unchanged on later calls.
        /// </summary>
        public override PdfBookmarkCollection GetBookmarks()
        {
            if (Catalog.ContainsKey(PdfNamedAction.b("", 19)) && bookmarks == null)
            {
                IPdfDictionary outlines = PdfCrossTable.Dereference(Catalog.Get(PdfNamedAction.b("", 19))) as IPdfDictionary;
                bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                bookmarks.Load();
            }

            if (bookmarks == null)
            {
                bookmarks = CreateBookmarks();
            }
            return bookmarks;
        }

        /// <summary>
        /// Created on first use for this document and reused afterwards.
        /// </summary>
        internal PdfConformanceHandler GetConformanceHandler()
        {
            if (conformanceHandler == null)
            {
                conformanceHandler = new PdfConformanceHandler(this);
            }

            return conformanceHandler;
        }

        /// <summary>
        /// A value other than None set here is returned directly by DetectConformanceLevel, which
        /// then skips inspecting output intents and metadata.
        /// </summary>
        public override void SetConformanceLevel(PdfConformanceLevel value)
        {
            conformanceLevel = value;
        }

        /// <summary>
        /// Works out the conformance level in stages and caches it in conformanceLevel, returning
        /// an earlier non-None result at once. Otherwise each catalog output intent is examined,
        /// and its subtype decides between Pdf_A1B and, given a matching document information
        /// entry, Pdf_X1A2001. When output intents exist, any result other than Pdf_A1B is returned
        /// as it stands. Otherwise the XMP metadata is searched for part and conformance values,
        /// giving Pdf_A1B or Pdf_A1A.
        /// </summary>
        public override PdfConformanceLevel DetectConformanceLevel()
        {
            if (conformanceLevel != PdfConformanceLevel.None)
            {
                return conformanceLevel;
            }

            PdfArray outputIntents = Catalog.Get(PdfNamedAction.b("", 14)) as PdfArray;
            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.GetCount(); i++)
                {
                    IPdfDictionary intent = outputIntents.GetItem(i) as IPdfDictionary;
                    // Output intents may be stored directly or as indirect references; indirect
                    // ones are resolved through PdfReferenceHolder.GetObject.
                    if (intent == null && outputIntents.GetItem(i) is PdfReferenceHolder)
                    {
                        intent = (outputIntents.GetItem(i) as PdfReferenceHolder).GetObject() as IPdfDictionary;
                    }

                    // Items that are neither a dictionary nor a reference to one are skipped.
                    if (intent == null)
                    {
                        continue;
                    }

                    PdfName subtype = intent.Get(PdfNamedAction.b("", 14)) as PdfName;
                    if (subtype.GetValue() == PdfNamedAction.b("", 14))
                    {
                        // The loop stops at the first intent that decides a level, so later
                        // intents never override it.
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subtype.GetValue() == PdfNamedAction.b("", 14) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 14)))
                    {
                        PdfString outputCondition = DocumentInformation.Dictionary.Get(PdfNamedAction.b("", 14)) as PdfString;
                        if (outputCondition.GetValue() == PdfNamedAction.b("", 14))
                        {
                            conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // When an output intent array is present, only a Pdf_A1B result goes on to the
            // metadata check; Pdf_X1A2001 or None is returned here.
            if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                return conformanceLevel;
            }

            // The same two names are tried first as attributes and then as child elements of each
            // node, which covers both ways XMP can write a property.
            string partName = PdfNamedAction.b("", 14);
            string conformanceName = PdfNamedAction.b("", 14);
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;

            // Walks the children of the xmpmeta root and then their children; found breaks out of
            // both loops once a level is set.
            foreach (XmlNode description in xmpmeta.ChildNodes)
            {
                foreach (XmlNode node in description.ChildNodes)
                {
                    XmlAttribute partAttribute = node.Attributes[partName];
                    XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.b("", 14)
                        && conformanceAttribute.Value == PdfNamedAction.b("", 14))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    // Nodes whose inner XML does not contain the marker text are skipped, so the
                    // child-element checks below run only on candidate nodes.
                    if (!node.InnerXml.Contains(PdfNamedAction.b("", 14)))
                    {
                        continue;
                    }

                    // The first pair of child-element values gives Pdf_A1B and the second gives
                    // Pdf_A1A; each pair requires both elements to be present.
                    if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 14)
                        && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 14))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b("", 14)
                        && node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b("", 14))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    break;
                }
            }

            // Reaching here without a match sets None, even if output intents had produced
            // Pdf_A1B, so that result survives only when the metadata confirms it. None also makes
            // the next call run the whole detection again.
            if (!found)
            {
                conformanceLevel = PdfConformanceLevel.None;
            }
            return conformanceLevel;
        }

        /// <summary>
        /// Opens the file through CreateStream and chains with disposeSource set, so the file
        /// handle is closed as soon as TrimStream has copied its bytes. ownsStream makes
        /// ReleaseResources dispose the in-memory copy, and filePath lets SaveToFile write back to
        /// the same file.
        /// </summary>
        public PdfFileDocument(string path) : this(CreateStream(path), true)
        {
            ownsStream = true;
            filePath = path;
        }

        /// <summary>
        /// Chains to the public stream-and-password constructor, which throws on a null password
        /// and loads from a trimmed copy of the opened file.
        /// </summary>
        public PdfFileDocument(string path, string password) : this(CreateStream(path), password)
        {
            ownsStream = true;
            SetLoadedPath(password);
            filePath = path;
        }

        /// <summary>
        /// The array is wrapped by CreateStream and that wrapper is disposed once copied, so the
        /// loaded document no longer depends on the caller's array.
        /// </summary>
        public PdfFileDocument(byte[] bytes) : this(CreateStream(bytes), true)
        {
            ownsStream = true;
        }

        public PdfFileDocument(byte[] bytes, string password) : this(CreateStream(bytes), password)
        {
            SetLoadedPath(password);
            ownsStream = true;
        }

        /// <summary>
        /// Loading never works on the source itself. TrimStream copies it into a new MemoryStream,
        /// so the source can be disposed before LoadDocument runs. saveStream is created first;
        /// SaveToFile uses it as the target of full rewrites.
        /// </summary>
        internal PdfFileDocument(Stream source, bool disposeSource)
        {
            this.saveStream = new MemoryStream();
            if (source == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 17));
            }

            Stream trimmed = this.TrimStream(source);
            if (disposeSource)
            {
                source.Dispose();
            }

            LoadDocument(trimmed);
        }

        /// <summary>
        /// The password is stored before LoadDocument because LoadDocument hands it to
        /// Security.Decrypt by reference.
        /// </summary>
        internal PdfFileDocument(Stream source, string password, bool disposeSource)
        {
            this.saveStream = new MemoryStream();
            if (source == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 5));
            }

            Stream trimmed = this.TrimStream(source);
            if (disposeSource)
            {
                source.Dispose();
            }

            this.password = password;
            LoadDocument(trimmed);
        }

        /// <summary>
        /// The caller's stream is read from its start but never disposed here. ownsStream refers to
        /// the trimmed copy held in this.stream, which ReleaseResources then closes.
        /// </summary>
        public PdfFileDocument(Stream source)
        {
            this.saveStream = new MemoryStream();
            if (source == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 4));
            }
            
            Stream trimmed = this.TrimStream(source);
            LoadDocument(trimmed);
            ownsStream = true;
        }

        /// <summary>
        /// A null password is rejected, but an empty one is accepted. This constructor leaves
        /// ownsStream unchanged, so on release the copy is closed only when a chaining constructor
        /// sets the flag afterwards.
        /// </summary>
        public PdfFileDocument(Stream source, string password)
        {
            this.saveStream = new MemoryStream();
            if (source == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 7));
            }

            if (password == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 7));
            }

            this.password = password;
            Stream trimmed = this.TrimStream(source);
            LoadDocument(trimmed);
        }

        /// <summary>
        /// The finalizer path skips page renderers but still closes the owned stream and
        /// saveStream.
        /// </summary>
        ~PdfFileDocument()
        {
            ReleaseResources(false);
        }

        /// <summary>
        /// Validates the path before opening it: null throws ArgumentNullException and a missing
        /// file throws ArgumentException. Read-only files go straight to OpenRead. Other files are
        /// opened for reading with read sharing, and an IOException from that attempt is retried
        /// with OpenRead. In every case the returned stream is opened for reading only.
        /// </summary>
        private static Stream CreateStream(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 8));
            }

            if (!File.Exists(path))
            {
                throw new ArgumentException(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
            }

            FileInfo fileInfo = new FileInfo(path);
            bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
            if (readOnly)
            {
                return fileInfo.OpenRead();
            }
            else
            {
                FileStream fileStream = null;
                try
                {
                    fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (IOException)
                {
                    fileStream = fileInfo.OpenRead();
                }

                return fileStream;
            }
        }

        /// <summary>
        /// A null array throws ArgumentNullException. Otherwise a fixed-size MemoryStream over the
        /// caller's array is returned, which TrimStream then copies.
        /// </summary>
        private static Stream CreateStream(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 6));
            }
            MemoryStream memoryStream = new MemoryStream(bytes);
            return memoryStream;
        }

        /// <summary>
        /// Writes the document back. The held stream must be writable or PdfException is thrown,
        /// and it is, because TrimStream always returns a MemoryStream. If encryption was not
        /// switched on or off, the encryptor of an encrypted document reports no changes, and
        /// incremental update is enabled, then Save appends to the held stream itself. Otherwise
        /// Save writes a full copy into saveStream, and for documents opened from a path the
        /// existing file is then opened for writing.
        /// </summary>
        public void SaveToFile()
        {
            this.stream.Position = 0L;
            if (!this.stream.CanWrite)
            {
                throw new PdfException(PdfNamedAction.b("", 16));
            }

            PdfStreamWriter writer = new PdfStreamWriter(this.stream);
            try
            {
                // Security.Enabled equal to isEncrypted means security was neither added nor
                // removed since loading; together with an unchanged encryptor, the existing
                // encryption can stay in place for an append.
                if (Security.Enabled == isEncrypted
                    && !(isEncrypted && Security.Encryptor.HasChanges())
                    && this.FileStructure.IncrementalUpdate
                    && this.stream.CanWrite)
                {
                    writer.SetPosition(0L);
                    Save(this.stream);
                }
                else
                {
                    Save(this.saveStream);
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        FileStream fileStream = null;
                        try
                        {
                            fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write);
                            int length = (int)this.stream.Length;
                            this.stream.Position = 0L;
                            byte[] buffer = new byte[length];
                            this.stream.Read(buffer, 0, length);
                            fileStream.Write(buffer, 0, length);
                            fileStream.Flush();
                        }
                        finally
                        {
                            if (fileStream != null)
                            {
                                ((IDisposable)fileStream).Dispose();
                            }
                        }
                    }
                }
            }
            finally
            {
                if (writer != null)
                {
                    ((IDisposable)writer).Dispose();
                }
            }
        }

        /// <summary>
        /// Creates an empty form, stores a reference to it in the catalog and attaches it; it does
        /// nothing when a form already exists. AddFields and GetForm call it to obtain a form
        /// before using one.
        /// </summary>
        public void InitializeForm()
        {
            if (form == null)
            {
                form = new PdfFormWidget(CrossTable);
                Catalog.SetProperty(PdfNamedAction.b("", 3), new PdfReferenceHolder((IPdfWrapper)form));
                Catalog.SetForm(form);
            }
        }

        /// <summary>
        /// Checks a named signature. A null or empty name throws ArgumentException; a form with no
        /// fields, or no field of that name, throws ApplicationException. The signature dictionary
        /// is taken from the field directly or through a reference, and the result is false if it
        /// is absent. Otherwise the bytes listed in its byte range are read from the held stream
        /// and passed to PdfSignatureValidator. A passing check still fails when the last range
        /// does not end at the stream's length.
        /// </summary>
        internal override bool VerifySignature(string signatureName)
        {
            if (signatureName == null || signatureName == "")
            {
                throw new ArgumentException(PdfNamedAction.b("", 10));
            }

            PdfFormWidget formWidget = (PdfFormWidget)Form;
            if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            {
                throw new ApplicationException(PdfNamedAction.b("", 10));
            }

            PdfSignatureFieldWidget signatureField = FindSignatureField(formWidget, signatureName);
            if (signatureField == null)
            {
                throw new ApplicationException(String.Format(PdfNamedAction.b("", 10), signatureName));
            }

            IPdfDictionary fieldDictionary = signatureField.Dictionary;
            bool result;
            try
            {
                IPdfDictionary signature;
                if (fieldDictionary.Get(PdfNamedAction.b("", 10)) is PdfReferenceHolder)
                {
                    signature = (fieldDictionary.Get(PdfNamedAction.b("", 10)) as PdfReferenceHolder).GetObject() as IPdfDictionary;
                }
                else
                {
                    signature = fieldDictionary.Get(PdfNamedAction.b("", 10)) as IPdfDictionary;
                }

                if (signature == null)
                {
                    result = false;
                }
                else
                {
                    PdfArray byteRange = signature.Get(PdfNamedAction.b("", 10)) as PdfArray;
                    byte[] signedData = ReadByteRange(byteRange);
                    bool valid = PdfSignatureValidator.Create(signature).Verify(signedData);
                    if (valid)
                    {
                        // For example, a byte range of [0 840 960 240] covers up to 960 + 240 =
                        // 1200. A 1200-byte stream keeps the result, while 1500 bytes, such as
                        // bytes appended after signing, turns it false.
                        int coveredLength = 0;
                        // With fewer than two items coveredLength stays 0, so any non-empty stream
                        // fails this comparison.
                        if (byteRange.GetCount() >= 2)
                        {
                            coveredLength = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).GetIntValue()
                                + (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
                        }

                        if (this.stream.Length != coveredLength)
                        {
                            valid = false;
                        }
                    }

                    result = valid;
                }
            }
            catch (Exception)
            {
                // Every exception raised while reading or validating, including range errors from
                // ReadByteRange, surfaces as an ArgumentException naming the signature.
                throw new ArgumentException(String.Format(PdfNamedAction.b("", 10), signatureName));
            }

            return result;
        }

        /// <summary>
        /// Exact inverse of VerifySignature, with the same exceptions.
        /// </summary>
        internal bool IsSignatureInvalid(string signatureName)
        {
            return !VerifySignature(signatureName);
        }

        /// <summary>
        /// Returns the first signature field, in field order, whose signature object carries the
        /// given name or, failing that, whose dictionary holds a matching string entry. Returns
        /// null when none matches. Fields that are not PdfSignatureFieldWidget are ignored.
        /// </summary>
        private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string name)
        {
            PdfSignatureFieldWidget signatureField = null;
            for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
            {
                signatureField = (formWidget.FieldsWidget[i] as PdfSignatureFieldWidget);
                if (signatureField == null)
                {
                    continue;
                }

                IPdfDictionary fieldDictionary = signatureField.Dictionary;
                if (signatureField.Signature != null && signatureField.Signature.SignatureName == name)
                {
                    return signatureField;
                }

                if (fieldDictionary == null)
                {
                    continue;
                }
                if (fieldDictionary.Get(PdfNamedAction.b("", 10)) == null)
                {
                    continue;
                }

                if ((fieldDictionary.Get(PdfNamedAction.b("", 10)) as PdfString).GetValue() == name)
                {
                    return signatureField;
                }
            }

            return null;
        }

        /// <summary>
        /// Reports whether any signature field has, in its dereferenced array, a dictionary whose
        /// string entry matches the compared value, and returns true at the first one. Failing
        /// that, the answer comes from a dictionary in the catalog: false when it is missing,
        /// otherwise whether it contains the checked key. As in the other signature members, a form
        /// that exists with no fields throws ApplicationException.
        /// </summary>
        internal bool ContainsSignatureField()
        {
            PdfFormWidget formWidget = (PdfFormWidget)Form;
            if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            {
                throw new ApplicationException(PdfNamedAction.b("", 0));
            }

            for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = (formWidget.FieldsWidget[i] as PdfSignatureFieldWidget);
                if (signatureField == null)
                {
                    continue;
                }

                IPdfDictionary fieldDictionary = signatureField.Dictionary;
                if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 0)))
                {
                    continue;
                }

                PdfArray references = PdfCrossTable.Dereference(fieldDictionary.Get(PdfNamedAction.b("", 0))) as PdfArray;
                // The foreach casts each array item to IPdfDictionary, so the array is expected to
                // hold the dictionaries directly; only the array itself and the compared value are
                // dereferenced.
                foreach (IPdfDictionary reference in references)
                {
                    if (!reference.ContainsKey(PdfNamedAction.b("", 0)))
                    {
                        continue;
                    }

                    if ((PdfCrossTable.Dereference(reference.Get(PdfNamedAction.b("", 0))) as PdfString).GetValue() == PdfNamedAction.b("", 0))
                    {
                        return true;
                    }
                }
            }

            IPdfDictionary permissions = PdfCrossTable.Dereference(this.Catalog.Get(PdfNamedAction.b("", 0))) as IPdfDictionary;
            if (permissions == null)
            {
                return false;
            }

            return permissions.ContainsKey(PdfNamedAction.b("", 0));
        }

        /// <summary>
        /// Uses the same matching as ContainsSignatureField, but removes each matching signature
        /// field from FieldsWidget instead of reporting it. It then drops the checked key from the
        /// catalog dictionary when that key is present.
        /// </summary>
        internal void RemoveSignatureField()
        {
            PdfFormWidget formWidget = (PdfFormWidget)Form;
            if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            {
                throw new ApplicationException(PdfNamedAction.b("", 9));
            }

            for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = (formWidget.FieldsWidget[i] as PdfSignatureFieldWidget);
                if (signatureField == null)
                {
                    continue;
                }
                
                IPdfDictionary fieldDictionary = signatureField.Dictionary;
                if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 9)))
                {
                    continue;
                }

                PdfArray references = PdfCrossTable.Dereference(fieldDictionary.Get(PdfNamedAction.b("", 9))) as PdfArray;
                foreach (IPdfDictionary reference in references)
                {
                    if (!reference.ContainsKey(PdfNamedAction.b("", 9)))
                    {
                        continue;
                    }

                    if ((PdfCrossTable.Dereference(reference.Get(PdfNamedAction.b("", 9))) as PdfString).GetValue() == PdfNamedAction.b("", 9))
                    {
                        formWidget.FieldsWidget.Remove(signatureField);
                    }
                }
            }

            IPdfDictionary permissions = PdfCrossTable.Dereference(Catalog.Get(PdfNamedAction.b("", 9))) as IPdfDictionary;
            if (permissions.ContainsKey(PdfNamedAction.b("", 9)))
            {
                permissions.Remove(PdfNamedAction.b("", 9));
            }
        }

        /// <summary>
        /// Finds the signature field identified by its dictionary string entry or its signature
        /// name and returns the item after it, cast to PdfSignatureFieldWidget; the result is null
        /// when that next item is another kind of field. A match in last position returns itself.
        /// Without any match, the result is the cast of the last item, which is null when that item
        /// is not a signature field or the list is empty.
        /// </summary>
        private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string name)
        {
            PdfSignatureFieldWidget signatureField = null;
            for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
            {
                signatureField = (formWidget.FieldsWidget[i] as PdfSignatureFieldWidget);
                if (signatureField == null)
                {
                    continue;
                }

                IPdfDictionary fieldDictionary = signatureField.Dictionary;
                bool nameMatches = fieldDictionary != null
                    && fieldDictionary.Get(PdfNamedAction.b("", 3)) != null
                    && (fieldDictionary.Get(PdfNamedAction.b("", 3)) as PdfString).GetValue() == name;
                if (!nameMatches)
                {
                    if (signatureField.Signature == null || signatureField.Signature.SignatureName != name)
                    {
                        continue;
                    }
                }

                if (i == formWidget.FieldsWidget.Count - 1)
                {
                    return signatureField;
                }
                else
                {
                    return (formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget);
                }
            }

            return signatureField;
        }

        /// <summary>
        /// Returns null when FindFieldByName finds no such field. Otherwise it reads the bytes of a
        /// string entry in the signature dictionary; a missing or non-string entry surfaces as an
        /// ArgumentException naming the field.
        /// </summary>
        internal byte[] GetSignatureContents(string name)
        {
            IPdfDictionary signature;
            byte[] contents;
            signature = FindFieldByName(name);
            
            if (signature == null)
            {
                return null;
            }

            try
            {
                contents = ((signature.Get(PdfNamedAction.b("", 11)) as PdfString).GetBytes());
            }
            catch
            {
                throw new ArgumentException(String.Format(PdfNamedAction.b("", 11), name));
            }

            return contents;
        }

        /// <summary>
        /// Applies the same name and empty-form checks as VerifySignature. It then returns the
        /// signature dictionary of the first signature field whose string entry equals the name,
        /// taking it directly or through PdfReferenceHolder.GetObject. Returns null when no field
        /// matches.
        /// </summary>
        internal IPdfDictionary FindFieldByName(string name)
        {
            if (name == null || name == "")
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
                PdfSignatureFieldWidget signatureField = (formWidget.FieldsWidget[i] as PdfSignatureFieldWidget);
                if (signatureField == null)
                {
                    continue;
                }

                IPdfDictionary fieldDictionary = signatureField.Dictionary;
                if (fieldDictionary == null)
                {
                    continue;
                }

                if (fieldDictionary.Get(PdfNamedAction.b("", 17)) == null)
                {
                    continue;
                }

                if ((fieldDictionary.Get(PdfNamedAction.b("", 17)) as PdfString).GetValue() != name)
                {
                    continue;
                }

                if (fieldDictionary.Get(PdfNamedAction.b("", 17)) is PdfReferenceHolder)
                {
                    return (fieldDictionary.Get(PdfNamedAction.b("", 17)) as PdfReferenceHolder).GetObject() as IPdfDictionary;
                }
                else
                {
                    return fieldDictionary.Get(PdfNamedAction.b("", 17)) as IPdfDictionary;
                }
            }

            return null;
        }

        /// <summary>
        /// Validates every (start, count) pair before reading anything. A negative value, a pair
        /// reaching past the stream, or a running total above the stream length throws
        /// ArgumentOutOfRangeException, and the long cast keeps start + count from overflowing int.
        /// For [0 840 960 240] on a 1200-byte stream the total is 840 + 240 = 1080 bytes. An odd
        /// trailing item is ignored because the loop runs count / 2 times.
        /// </summary>
        private byte[] ReadByteRange(PdfArray byteRange)
        {
            long streamLength = this.stream.Length;
            long total = 0;
            for (int i = 0; i < byteRange.GetCount() / 2; i++)
            {
                int start = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
                int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
                if (start < 0 || count < 0 || (long)start + count > streamLength)
                {
                    throw new ArgumentOutOfRangeException("byteRange");
                }

                total += count;
                if (total > streamLength)
                {
                    throw new ArgumentOutOfRangeException("byteRange");
                }
            }

            int length = (int)total;
            byte[] data = new byte[length];
            int offset = 0;
            for (int i = 0; i < byteRange.GetCount() / 2; i++)
            {
                this.ReadAt(data, (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue(), offset, (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue());
                offset = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
            }

            return data;
        }

        /// <summary>
        /// Saves and restores the stream position around the read, so callers keep their place; the
        /// returned count comes from Stream.Read and may be less than requested.
        /// </summary>
        private int ReadAt(byte[] buffer, int position, int offset, int count)
        {
            long previousPosition = this.stream.Position;
            this.stream.Seek(position, SeekOrigin.Begin);
            int read = this.stream.Read(buffer, offset, count);
            this.stream.Seek(previousPosition, SeekOrigin.Begin);
            return read;
        }

        /// <summary>
        /// Replaces any cached collection with an empty one, makes sure the catalog has a names
        /// dictionary, and registers the collection there as the embedded files so it is written on
        /// save.
        /// </summary>
        public PdfAttachmentCollection CreateAttachments()
        {
            attachments = new PdfAttachmentCollection();
            Catalog.CreateNames();
            Catalog.GetNames().SetEmbeddedFiles(attachments);
            return attachments;
        }

        /// <summary>
        /// Replaces any cached collection with an empty one and stores an indirect reference to it
        /// in the catalog so it is written with the document.
        /// </summary>
        public PdfBookmarkCollection CreateBookmarks()
        {
            bookmarks = new PdfBookmarkCollection();
            Catalog.SetProperty(PdfNamedAction.b("", 10), new PdfReferenceHolder((IPdfWrapper)bookmarks));
            return bookmarks;
        }

        /// <summary>
        /// PrepareToSave always runs first. An append is used under the same security and
        /// incremental conditions as SaveToFile, plus an unchanged PDF version. In that case the
        /// loaded bytes are copied verbatim, originalCopied is set, and the document's objects are
        /// written after them. Otherwise a new cross table temporarily replaces CrossTable, takes
        /// over selected trailer entries and writes the whole document. The writer is disposed in
        /// both cases.
        /// </summary>
        public override void Save(Stream output)
        {
            PdfStreamWriter writer = new PdfStreamWriter(output);
            try
            {
                PrepareToSave();
                if (Security.Enabled == isEncrypted
                    && !(isEncrypted && this.Security.Encryptor.HasChanges())
                    && this.FileStructure.IncrementalUpdate
                    && this.GetPdfVersion(false) == FileStructure.Version)
                {
                    this.CopyOriginal(writer);
                    this.originalCopied = true;
                    WriteDocument(writer);
                }
                else
                {
                    PdfCrossTable originalCrossTable = CrossTable;
                    // The temporary table is built over the same stream and document and prepared
                    // with PrepareSave before any trailer entries are copied into it.
                    base.SetCrossTable(new PdfCrossTable(originalCrossTable.GetStream(), originalCrossTable.GetDocument()));
                    CrossTable.PrepareSave(this);
                    if (originalCrossTable.GetTrailer() != null)
                    {
                        foreach (KeyValuePair<PdfName, IPdfPrimitive> entry in originalCrossTable.GetTrailer().GetItems())
                        {
                            // Each key is compared after ToLower, so case does not matter; only
                            // matching entries are carried into the new trailer, and every other
                            // original trailer entry is left out.
                            if (entry.Key != null && entry.Key.GetValue().ToLower() == PdfNamedAction.b("", 19))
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
                        // Restoring in finally keeps the document tied to its loaded cross table
                        // even when writing throws; otherwise later saves and lookups would go
                        // through the temporary table.
                        base.SetCrossTable(originalCrossTable);
                    }
                }
            }
            finally
            {
                if (writer != null)
                {
                    ((IDisposable)writer).Dispose();
                }
            }
        }

        /// <summary>
        /// A form is created only when there is at least one field and none exists yet, so an empty
        /// list leaves the document unchanged. Each field is then added together with the target
        /// page.
        /// </summary>
        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<LanvoDex.Fields.PdfField> fields)
        {
            if (fields.Count > 0 && Form == null)
            {
                this.InitializeForm();
            }

            for (int i = 0, count = fields.Count; i < count; i++)
            {
                LanvoDex.Fields.PdfField field = fields[i];
                Form.Fields.AddField(field, page);
            }
        }

        internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
        {
            PdfPageBase clonedPage = Pages.AddClonedPage(document, page, annotations);
            return clonedPage;
        }

        public override PdfDocumentInformation DocumentInfo()
        {
            return base.DocumentInformation;
        }

        /// <summary>
        /// Makes sure a form exists, through InitializeForm, when Form is not a PdfFormWidget, then
        /// returns Form.
        /// </summary>
        internal override PdfForm GetForm()
        {
            PdfFormWidget formWidget = Form as PdfFormWidget;
            if (formWidget == null)
            {
                InitializeForm();
            }

            return Form;
        }

        /// <summary>
        /// Releases everything, including page renderers, and suppresses the finalizer because
        /// nothing is left for it to release.
        /// </summary>
        public override void Dispose()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The explicit interface member forwards to the public override, so both routes go through
        /// the same disposed guard.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        /// <summary>
        /// Runs at most once, because disposed is set before any cleanup; repeated Dispose, Close
        /// or the finalizer then return immediately. Page renderers are disposed only on the
        /// disposing path, since during finalization those objects may already have been finalized.
        /// The held stream is closed only when ownsStream is set, saveStream is always closed, and
        /// the cached references are cleared.
        /// </summary>
        private void ReleaseResources(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            disposed = true;

            if (disposing && this.Pages.Count > 0)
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

            if (ownsStream && this.stream != null)
            {
                stream.Close();
                stream.Dispose();
            }

            if (saveStream != null)
            {
                saveStream.Close();
                saveStream = null;
            }

            stream = null;
            form = null;
            MPages = null;
            bookmarks = null;
        }

        /// <summary>
        /// Clears the sections and lets the base class close before calling Dispose; the disposed
        /// flag makes any later explicit Dispose a no-op.
        /// </summary>
        public override void Close(bool disposing)
        {
            m_sections = null;
            base.Close(disposing);
            Dispose();
        }

        /// <summary>
        /// MemberwiseClone is a shallow copy, so the clone refers to the same stream, cross table,
        /// catalog, form and cached collections as this instance.
        /// </summary>
        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Rebuilds the numbering array from scratch on each call. It gets or creates a dictionary
        /// in the catalog and gives it a new array. It then walks kids of pagesDictionary,
        /// appending for each kid the index of its first page followed by the element of the
        /// PdfPageNumber at the same index. The index advances by the count of the kid's own array.
        /// For two kids holding 3 and 2 pages, the array becomes [0, first, 3, second].
        /// </summary>
        internal void BuildPageTree()
        {
            IPdfDictionary pageLabels = (Catalog.Get(PdfNamedAction.b("", 15)) as IPdfDictionary);
            if (pageLabels == null)
            {
                pageLabels = new IPdfDictionary();
                Catalog.SetItem(PdfNamedAction.b("", 15), pageLabels);
            }

            PdfArray numbers = new PdfArray();
            pageLabels.SetItem(PdfNamedAction.b("", 15), numbers);
            IPdfPrimitive pagesReference = Catalog.Get(PdfNamedAction.b("", 15));
            IPdfDictionary pagesDictionary = (CrossTable.GetObject(pagesReference) as IPdfDictionary);
            PdfArray kids = (pagesDictionary.Get(PdfNamedAction.b("", 15)) as PdfArray);
            int pageIndex = 0;

            for (int i = 0; i < kids.GetCount(); i++)
            {
                PdfPageNumber pageNumber = pageNumbers[i];
                // A missing entry is replaced by a default PdfPageNumber, so every kid still
                // contributes a pair.
                if (pageNumber == null)
                {
                    pageNumber = new PdfPageNumber();
                }

                numbers.Add(new PdfNumber(pageIndex));
                PdfReferenceHolder kidReference = (kids.GetItem(i) as PdfReferenceHolder);
                IPdfDictionary kid = ((CrossTable.GetObject(kidReference)) as IPdfDictionary);
                PdfArray kidPages = (kid.Get(PdfNamedAction.b("", 15)) as PdfArray);
                pageIndex += kidPages.GetCount();
                numbers.Add(((IPdfWrapper)pageNumber).GetElement());
            }
        }

        internal override bool IsEncrypted()
        {
            return isEncrypted;
        }

        /// <summary>
        /// Requires a readable, seekable stream, which the MemoryStream from TrimStream always is.
        /// The steps run in a fixed order. The stream and object collection are set, and the cross
        /// table is parsed, or rebuilt by PdfXRefScanner if its xref is invalid. The table is then
        /// installed and decryption runs. Only then are the catalog, file version and tagged flag
        /// read, since each of them depends on the table or the catalog.
        /// </summary>
        private void LoadDocument(Stream source)
        {
            if (!source.CanRead || !source.CanSeek)
            {
                throw new ArgumentException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
            }

            this.stream = source;
            PdfMainObjectCollection objects = new PdfMainObjectCollection();
            base.SetObjects(objects);
            this.m_sections = new PdfSectionCollection(this);
            PdfCrossTable crossTable = new PdfCrossTable(source, this);
            // When the parser reports an invalid xref, the scanner collects entries by scanning
            // the stream, and the parser rebuilds its table from them before the table is used.
            if (!crossTable.GetParser().XRefValid)
            {
                PdfXRefScanner scanner = new PdfXRefScanner(source, crossTable.GetParser());
                Dictionary<long, PdfXRefTable.Entry> entries = scanner.Scan();
                crossTable.GetParser().RebuildXRef(entries, crossTable);
            }

            base.SetCrossTable(crossTable);
            // Decrypt receives the password by reference, and its result sets isEncrypted, which
            // Save and SaveToFile compare with Security.Enabled.
            isEncrypted = Security.Decrypt(ref password);
            base.SetCatalog(CreateCatalog());
            // Must come after SetCatalog because GetPdfVersion consults the catalog's version
            // entry.
            this.ReadFileVersion();
            this.ReadTaggedFlag();
            if (Catalog.ContainsKey(PdfNamedAction.b("", 3)))
            {
                IPdfPrimitive value = Catalog.Get(PdfNamedAction.b("", 3));
                if ((value is PdfBoolean) && (value as PdfBoolean).GetValue())
                {
                    CheckStream();
                }
            }
        }

        private void CheckStream()
        {
        }

        /// <summary>
        /// Copies a boolean from a dictionary in the document catalog into FileStructure.TaggedPdf;
        /// when the dictionary or the entry is missing, the flag keeps its current value.
        /// </summary>
        private void ReadTaggedFlag()
        {
            IPdfDictionary markInfo = CrossTable.GetDocumentCatalog().Get(PdfNamedAction.b("", 15)) as IPdfDictionary;
            if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 15)))
            {
                PdfBoolean marked = markInfo.Get(PdfNamedAction.b("", 15)) as PdfBoolean;
                this.FileStructure.TaggedPdf = marked.GetValue();
            }
        }

        /// <summary>
        /// LoadFile is true only while Version is assigned from the file. GetPdfVersion is called
        /// with true, so one header match may also turn incremental update off.
        /// </summary>
        private void ReadFileVersion()
        {
            this.FileStructure.LoadFile = true;
            FileStructure.Version = this.GetPdfVersion(true);
            this.FileStructure.LoadFile = false;
        }

        /// <summary>
        /// Starts from Version1_5, which is also the result when the first line lacks the expected
        /// prefix, no further line exists, or no case matches. A catalog version entry, direct or
        /// referenced, is first turned into a comparable string. The line returned by the second
        /// ReadLine is compared with it; when that line sorts before the catalog string, the
        /// catalog string is used instead, so the later-sorting of the two decides the enum value.
        /// </summary>
        private PdfVersion GetPdfVersion(bool updateStructure)
        {
            PdfVersion version = PdfVersion.Version1_5;
            PdfStreamReader reader = new PdfStreamReader(this.stream);
            reader.SetPosition(0L);
            string header = reader.ReadLine();
            string catalogVersion = string.Empty;
            if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 10)))
            {
                IPdfPrimitive versionEntry = Catalog.Get(PdfNamedAction.b("", 10));
                if (versionEntry is PdfReferenceHolder)
                {
                    versionEntry = (versionEntry as PdfReferenceHolder).GetObject();
                }
                catalogVersion = String.Concat(PdfNamedAction.b("", 10), (versionEntry as PdfName).GetValue());
            }

            if (!header.StartsWith(PdfNamedAction.b("", 10)))
            {
                return version;
            }

            header = reader.ReadLine();
            if (header == null)
            {
                return version;
            }

            if (catalogVersion != string.Empty && String.Compare(header, catalogVersion) < 0)
            {
                header = catalogVersion;
            }

            if (header == PdfNamedAction.b("", 10))
            {
                version = PdfVersion.Version1_0;
            }
            else if (header == PdfNamedAction.b("", 10))
            {
                version = PdfVersion.Version1_1;
            }
            else if (header == PdfNamedAction.b("", 10))
            {
                version = PdfVersion.Version1_2;
                // Only the load-time call from ReadFileVersion passes true, so this match disables
                // incremental update at load and never during Save.
                if (updateStructure)
                {
                    FileStructure.IncrementalUpdate = false;
                }
            }
            else if (header == PdfNamedAction.b("", 10))
            {
                version = PdfVersion.Version1_3;
            }
            else if (header == PdfNamedAction.b("", 10))
            {
                version = PdfVersion.Version1_4;
            }
            else if (header == PdfNamedAction.b("", 10))
            {
                version = PdfVersion.Version1_5;
            }
            else if (header == PdfNamedAction.b("", 10))
            {
                version = PdfVersion.Version1_6;
            }
            else if (header == PdfNamedAction.b("", 10))
            {
                version = PdfVersion.Version1_7;
            }

            return version;
        }

        /// <summary>
        /// Wraps the parsed catalog dictionary in PdfCatalog and replaces the raw object in
        /// PdfObjects with the wrapper. InspectCatalog then checks the wrapper for the entries that
        /// set pendingSave.
        /// </summary>
        private PdfCatalog CreateCatalog()
        {
            PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
            PdfObjects.ReplaceObject(CrossTable.GetDocumentCatalog(), catalog);
            IPdfDictionary catalogDictionary = catalog;
            if (catalogDictionary != null)
            {
                this.InspectCatalog(catalogDictionary);
            }
            return catalog;
        }

        /// <summary>
        /// Runs two groups of checks, each accepting the catalog entry either as a direct
        /// dictionary or through a PdfReferenceHolder. Any match sets pendingSave, and entries of
        /// other types are ignored.
        /// </summary>
        private void InspectCatalog(IPdfDictionary catalog)
        {
            if (catalog.ContainsKey(PdfNamedAction.b("", 7)))
            {
                if (catalog.Get(PdfNamedAction.b("", 7)) is PdfReferenceHolder)
                {
                    PdfReferenceHolder holder = catalog.Get(PdfNamedAction.b("", 7)) as PdfReferenceHolder;
                    IPdfDictionary permissions = holder.GetObject() as IPdfDictionary;
                    if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 7)))
                    {
                        SetPendingSave(true);
                    }
                }
                else if (catalog.Get(PdfNamedAction.b("", 7)) is IPdfDictionary)
                {
                    IPdfDictionary permissions = catalog.Get(PdfNamedAction.b("", 7)) as IPdfDictionary;
                    if (permissions.ContainsKey(PdfNamedAction.b("", 7)))
                    {
                        SetPendingSave(true);
                    }
                    else if (permissions.ContainsKey(PdfNamedAction.b("", 7)))
                    {
                        SetPendingSave(true);
                    }
                }
            }

            // The second group runs only when the first set nothing and its entry exists in the
            // catalog.
            if (GetPendingSave() || !catalog.ContainsKey(PdfNamedAction.b("", 7)))
            {
                return;
            }

            if (catalog.Get(PdfNamedAction.b("", 7)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog.Get(PdfNamedAction.b("", 7)) as PdfReferenceHolder;
                IPdfDictionary extensions = holder.GetObject() as IPdfDictionary;
                if (extensions != null && extensions.ContainsKey(PdfNamedAction.b("", 7)))
                {
                    SetPendingSave(true);
                }
                else if (extensions != null && extensions.ContainsKey(PdfNamedAction.b("", 7)))
                {
                    SetPendingSave(true);
                }
            }
            else if (catalog.Get(PdfNamedAction.b("", 7)) is IPdfDictionary)
            {
                IPdfDictionary extensions = catalog.Get(PdfNamedAction.b("", 7)) as IPdfDictionary;
                if (extensions.ContainsKey(PdfNamedAction.b("", 7)))
                {
                    SetPendingSave(true);
                }
                else if (extensions.ContainsKey(PdfNamedAction.b("", 7)))
                {
                    SetPendingSave(true);
                }
            }
        }

        /// <summary>
        /// Dereferences a catalog entry to a dictionary and reads its array. fields starts as an
        /// empty array, so a missing dictionary counts as empty too. When the catalog holds the
        /// looked-up entry and the array is empty, the dictionary is dereferenced again from the
        /// catalog. A null result is treated by GetFormWidget as having no form.
        /// </summary>
        internal IPdfDictionary FindPageTreeNode()
        {
            PdfCatalog catalog = Catalog;
            IPdfDictionary node = PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.b("", 14))) as IPdfDictionary;
            PdfArray fields = new PdfArray();
            if (node != null && node.ContainsKey(PdfNamedAction.b("", 14)))
            {
                fields = node.Get(PdfNamedAction.b("", 14)) as PdfArray;
            }

            if (catalog.ContainsKey(PdfNamedAction.b("", 14)) && fields.GetCount() == 0)
            {
                node = PdfCrossTable.Dereference(catalog.Get(PdfNamedAction.b("", 14))) as IPdfDictionary;
            }

            return node;
        }

        /// <summary>
        /// Returns null when the catalog entry does not resolve to a dictionary; GetAttachments
        /// then creates a new collection instead of wrapping one.
        /// </summary>
        private IPdfDictionary GetEmbeddedFiles()
        {
            IPdfDictionary embeddedFiles = (PdfCrossTable.Dereference(Catalog.Get(PdfNamedAction.b("", 15))) as IPdfDictionary);
            return embeddedFiles;
        }

        /// <summary>
        /// Binds the writer to this document, rebuilds the numbering through BuildPageTree when
        /// page numbers were added, writes the cross table, and keeps a PdfWriter over the same
        /// stream writer on the base class. BuildPageTree has to run before WriteTo so that the new
        /// array is part of the output.
        /// </summary>
        private void WriteDocument(PdfStreamWriter writer)
        {
            writer.SetDocument(this);

            if (pageNumbersAdded) //首次添加页码时
            {
                BuildPageTree();
            }
            
            CrossTable.WriteTo(writer);

            PdfWriter pdfWriter = new PdfWriter(writer);
            base.SetWriter(pdfWriter);
        }

        /// <summary>
        /// Copies the entire held stream into the writer so that, on the append path, the new
        /// objects follow the loaded bytes unchanged.
        /// </summary>
        private void CopyOriginal(PdfStreamWriter writer)
        {
            long length = this.stream.Length;
            byte[] buffer = new byte[length];
            this.stream.Position = 0L;
            this.stream.Read(buffer, 0, (int)length);
            writer.Write(buffer);
        }

        /// <summary>
        /// Reads the source from its start into one buffer, drops trailing zero bytes, and returns
        /// a new MemoryStream holding the rest, positioned at its end. For example, 1000 bytes
        /// ending in 24 zeros give a 976-byte stream. The source must support Length and Position,
        /// so it has to be seekable, and the read changes its position.
        /// </summary>
        private Stream TrimStream(Stream source)
        {
            byte[] buffer = new byte[source.Length];
            source.Position = 0L;
            source.Read(buffer, 0, buffer.Length);
            int last = buffer.Length - 1;
            while (buffer[last] == 0)
            {
                last--;
            }

            byte[] trimmed = new byte[last + 1];
            Array.Copy(buffer, trimmed, last + 1);
            
            buffer = null;
            MemoryStream result = new MemoryStream();
            result.Write(trimmed, 0, trimmed.Length);
            trimmed = null;
            return result;
        }
}
