/*
 * Loads an existing PDF from a path, byte array or stream, reads its encryption, catalog, document
 * information, header version and tagging, and exposes its form, bookmarks, attachments, page
 * labels and conformance level through properties that build and cache their objects on first use.
 * Each constructor ends in Load, which binds a new cross table to the document and runs
 * ReadEncryption before CreateCatalog, so the decryption handler is attached before the catalog is
 * read. Save either appends new objects after an exact copy of the loaded bytes or rewrites
 * everything through a temporary cross table. The signature helpers find form fields by name and
 * read signed byte ranges from the held stream fjs. Dispose and the finalizer share
 * ReleaseResources, which runs once and closes fjs only when fjw is set.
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


internal partial class PdfLoadedDocument : PdfDocumentBase, IDisposable
    {
        /// <summary>
        /// Set by CheckCatalogFlags while the catalog is read; nothing in this class sets it back
        /// to false.
        /// </summary>
        internal bool IsModified
        {
            get { return this.fkg; }
            set { this.fkg = value; }
        }

        /// <summary>
        /// The setter appends each assigned label to fke rather than replacing one, and raises fkf
        /// so that WriteDocument rebuilds the catalog page labels through UpdatePageNumbers. The
        /// getter reads fkd, which this setter does not touch.
        /// </summary>
        public override PdfPageNumber PageLabel
        {
            get { return this.fkd; }
            set
            {
                // fke is created on first assignment, so UpdatePageNumbers can index it whenever
                // fkf is true.
                if (this.fke == null)
                    this.fke = new PdfPageNumberCollection();
                this.fkf = true;
                this.fke.Add(value);
            }
        }

        /// <summary>
        /// The password constructors copy the password here as well as into fjr.
        /// </summary>
        internal string Description
        {
            get { return this.fkc; }
            set { this.fkc = value; }
        }

        /// <summary>
        /// Built once and cached in fkb. When the catalog has no names dictionary,
        /// CreateAttachments makes an empty collection and hooks it into the catalog. Otherwise the
        /// existing names dictionary is wrapped together with the cross table.
        /// </summary>
        public override PdfAttachmentCollection Attachments
        {
            get
            {
                if (this.fkb == null)
                {
                    PdfDictionary names = this.GetNamesDictionary();
                    if (names == null)
                    {
                        // CreateAttachments assigns fkb itself, so the return below sees the new
                        // collection.
                        this.CreateAttachments();
                    }
                    else
                    {
                        this.fkb = new PdfAttachmentCollection(names, base.CrossTable);
                        if (this.fkb != null)
                            Catalog.ᜀ(this.fkb);
                    }
                }
                return this.fkb;
            }
        }

        /// <summary>
        /// Only RGB, CMYK and GrayScale are kept. Any other value is stored and reported as RGB, so
        /// assigning another color space and reading it back yields RGB.
        /// </summary>
        public override PdfColorSpace ColorSpace
        {
            get
            {
                if (this.fka == PdfColorSpace.RGB || this.fka == PdfColorSpace.CMYK || this.fka == PdfColorSpace.GrayScale)
                    return this.fka;
                return PdfColorSpace.RGB;
            }
            set
            {
                if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                    this.fka = value;
                else
                    this.fka = PdfColorSpace.RGB;
            }
        }

        /// <summary>
        /// Form checks this flag when the file has no form dictionary, to decide whether to create
        /// an empty form or return null.
        /// </summary>
        public bool IsLoaded
        {
            get { return this.fkj; }
            set { this.fkj = value; }
        }

        /// <summary>
        /// Cached in fju. If the catalog holds a form dictionary, it is wrapped and registered with
        /// the catalog. If not, and IsLoaded is true, an empty form is created and stored in the
        /// catalog as a reference. In any other case the property returns null, so callers must
        /// handle a missing form.
        /// </summary>
        public override PdfForm Form
        {
            get
            {
                if (this.fju != null)
                    return this.fju;

                PdfDictionary acroForm = this.GetAcroForm();
                if (acroForm != null)
                {
                    this.fju = new PdfFormWidget(acroForm, base.CrossTable);
                    if (this.fju == null)
                        return this.fju;

                    this.Catalog.ᜀ(this.fju);
                    // When PdfPageBase.ContentsChanged is set, the page walk below is skipped and
                    // page contents are left as they are.
                    if (PdfPageBase.ContentsChanged)
                        return this.fju;

                    // Every page that is a PdfPageWidget gets LoadPageContents once the form
                    // exists. The page list is reached through the form's cross table document,
                    // which is expected to be this PdfLoadedDocument.
                    for (int index = 0; index < (this.fju.CrossTable.Document() as PdfLoadedDocument).Pages.Count; index++)
                    {
                        if ((this.fju.CrossTable.Document() as PdfLoadedDocument).Pages[index] is PdfPageWidget)
                            ((this.fju.CrossTable.Document() as PdfLoadedDocument).Pages[index] as PdfPageWidget).LoadPageContents();
                    }
                }
                else if (this.IsLoaded)
                {
                    // This is the same construction as InitializeForm, but it runs only for a
                    // loaded document whose catalog lacked a form.
                    this.fju = new PdfFormWidget(base.CrossTable);
                    this.Catalog.ᜁ(PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 11), new spr᳸(this.fju));
                    this.Catalog.ᜀ(this.fju);
                }
                return this.fju;
            }
        }

        /// <summary>
        /// Cached in fjv. An outline entry in the catalog is dereferenced and its whole child tree
        /// is loaded eagerly through LoadChildren. Without one, CreateBookmarks adds an empty
        /// collection to the catalog, so the next save writes it.
        /// </summary>
        public override PdfBookmarkCollection Bookmarks
        {
            get
            {
                if (this.fjv == null)
                {
                    if (this.Catalog.ᜆ(PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5)))
                    {
                        PdfDictionary outlines = PdfDocumentWriter2.Dereference(this.Catalog.ᜈ(PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5))) as PdfDictionary;
                        this.fjv = new PdfBookmarkCollection(outlines, base.CrossTable);
                        this.fjv.LoadChildren();
                    }
                    else
                    {
                        this.fjv = this.CreateBookmarks();
                    }
                }
                return this.fjv;
            }
        }

        /// <summary>
        /// The setter stores fki directly, and any value other than None short-circuits the getter.
        /// Detection runs only while fki is None, and a None result is not cached, so the scan
        /// repeats on each read until something is found or set.
        /// </summary>
        public override PdfConformanceLevel Conformance
        {
            set { this.fki = value; }
            get
            {
                if (this.fki != PdfConformanceLevel.None)
                    return this.fki;

                // Each dictionary in the output intents array is checked in order, and the first
                // match stops the loop. One subtype value gives Pdf_A1B. Another gives
                // Pdf_X1A2001, but only when the document information also holds a string entry
                // with a specific text.
                PdfArray outputIntents = this.Catalog.ᜈ(PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5)) as PdfArray;
                if (outputIntents != null)
                {
                    for (int index = 0; index < outputIntents.Count(); index++)
                    {
                        PdfDictionary intent = outputIntents.ᜂ(index) as PdfDictionary;
                        // Array items that are not dictionaries are skipped without ending the
                        // scan.
                        if (intent == null)
                            continue;

                        sprិ subtype = intent.ᜈ(PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5)) as sprិ;
                        if (subtype.ᜅ() == PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5))
                        {
                            this.fki = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if (subtype.ᜅ() == PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5)
                            && this.DocumentInformation.Dictionary.ᜆ(PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5)))
                        {
                            PdfString trapped = this.DocumentInformation.Dictionary.ᜈ(PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5)) as PdfString;
                            if (trapped.Text == PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5))
                            {
                                this.fki = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }

                // A Pdf_A1B guess from the output intents, or a file with no output intents array,
                // is confirmed against the XMP metadata. If no matching XMP node is found, fki
                // falls back to None, so an output intent alone never yields Pdf_A1B. A
                // Pdf_X1A2001 result skips this step.
                if (outputIntents == null | this.fki == PdfConformanceLevel.Pdf_A1B)
                {
                    string partKey = PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5);
                    string conformanceKey = PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5);
                    XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
                    bool found = false;
                    // Searches two levels below the xmpmeta element. A node matches when its part
                    // and conformance attributes carry the expected values, or when its inner XML
                    // contains a marker and its part and conformance child elements carry those
                    // values.
                    foreach (XmlNode container in xmpmeta.ChildNodes)
                    {
                        foreach (XmlNode node in container.ChildNodes)
                        {
                            XmlAttribute part = node.Attributes[partKey];
                            XmlAttribute conformance = node.Attributes[conformanceKey];
                            if (part != null && conformance != null
                                && part.Value == PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5)
                                && conformance.Value == PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5))
                            {
                                this.fki = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                            if (node.InnerXml.Contains(PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5))
                                && node[partKey].InnerText == PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5)
                                && node[conformanceKey].InnerText == PdfNamedAction.DecryptString("릻鿽❿ᢁ心内䍇ㅉᚋᓍ", 5))
                            {
                                this.fki = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                        }
                        if (found)
                            break;
                    }
                    // found stays false when no node matched at either level, which clears any
                    // earlier Pdf_A1B.
                    if (!found)
                        this.fki = PdfConformanceLevel.None;
                }
                return this.fki;
            }
        }

        /// <summary>
        /// The opened file stream goes to the internal constructor with closeSource true, so the
        /// file is copied into memory and closed. fkh keeps the path so that WriteToFile can write
        /// back to it. fjw lets disposal close the in-memory copy.
        /// </summary>
        public PdfLoadedDocument(string fileName) : this(OpenFile(fileName), true)
        {
            this.fjw = true;
            this.fkh = fileName;
        }

        /// <summary>
        /// This resolves to the public stream-and-password constructor, which loads the file stream
        /// itself without trimming or closing it. Because fjw is set, that file stream stays open
        /// as fjs until the document is disposed.
        /// </summary>
        public PdfLoadedDocument(string fileName, string password) : this(OpenFile(fileName), password)
        {
            this.fjw = true;
            this.Description = password;
            this.fkh = fileName;
        }

        /// <summary>
        /// The byte array is wrapped in a MemoryStream that the internal constructor copies, trims
        /// and then disposes.
        /// </summary>
        public PdfLoadedDocument(byte[] bytes) : this(CreateStream(bytes), true)
        {
            this.fjw = true;
        }

        /// <summary>
        /// The wrapping MemoryStream becomes fjs directly, because the stream-and-password
        /// constructor does not trim it. fjw makes disposal close it.
        /// </summary>
        public PdfLoadedDocument(byte[] bytes, string password) : this(CreateStream(bytes), password)
        {
            this.Description = password;
            this.fjw = true;
        }

        /// <summary>
        /// fjz is created before the null check, so WriteToFile always has a target for its first
        /// Save.
        /// </summary>
        internal PdfLoadedDocument(Stream stream, bool closeSource)
        {
            this.fjz = new MemoryStream();
            if (stream == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
            // Load works on the trimmed copy, so the source may be disposed right after this
            // without affecting the document.
            Stream data = this.TrimTrailingZeros(stream);
            if (closeSource)
                stream.Dispose();
            this.Load(data);
        }

        /// <summary>
        /// The password goes into fjr before Load, because ReadEncryption reads it during Load.
        /// </summary>
        internal PdfLoadedDocument(Stream stream, string password, bool closeSource)
        {
            this.fjz = new MemoryStream();
            if (stream == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 7));
            Stream data = this.TrimTrailingZeros(stream);
            if (closeSource)
                stream.Dispose();
            this.fjr = password;
            this.Load(data);
        }

        /// <summary>
        /// The caller's stream is copied and trimmed and stays open. fjw only lets disposal close
        /// the internal copy that becomes fjs.
        /// </summary>
        public PdfLoadedDocument(Stream stream)
        {
            this.fjz = new MemoryStream();
            if (stream == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
            Stream data = this.TrimTrailingZeros(stream);
            this.Load(data);
            this.fjw = true;
        }

        /// <summary>
        /// Unlike the other constructors, this one loads the caller's stream as fjs without
        /// trimming or copying it, and it leaves fjw unset. Disposal therefore never closes the
        /// caller's stream, which must stay open and seekable for saving and signature reads.
        /// </summary>
        public PdfLoadedDocument(Stream stream, string password)
        {
            this.fjz = new MemoryStream();
            if (stream == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 12));
            // A null password is rejected here. The other paths let ReadEncryption turn a missing
            // password into an empty string.
            if (password == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 12));
            this.fjr = password;
            this.Load(stream);
        }

        /// <summary>
        /// Runs ReleaseResources with disposing false, so page renderers are not touched from the
        /// finalizer.
        /// </summary>
        ~PdfLoadedDocument()
        {
            this.ReleaseResources(false);
        }

        /// <summary>
        /// A missing path raises ArgumentException before any open is attempted.
        /// </summary>
        private static Stream OpenFile(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 5));
            if (!File.Exists(fileName))
                throw new ArgumentException(PdfNamedAction.DecryptString("", 5), PdfNamedAction.DecryptString("", 5));

            FileInfo info = new FileInfo(fileName);
            // A file marked read-only is opened for reading only, so a later WriteToFile on a
            // stream kept as fjs fails its CanWrite check.
            bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
            if (readOnly)
                return info.OpenRead();

            FileStream file;
            try
            {
                // Read-write access with FileShare.Read lets other readers open the file while
                // this document holds it.
                file = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                // An IOException, for example from a file another process has open for writing,
                // falls back to a read-only open instead of failing.
                file = info.OpenRead();
            }
            return file;
        }

        /// <summary>
        /// The array is wrapped, not copied. The callers then copy or trim it, so the caller's
        /// array is not changed.
        /// </summary>
        private static Stream CreateStream(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 11));
            return new MemoryStream(bytes);
        }

        /// <summary>
        /// Saves once into the scratch stream fjz, then updates fjs. In incremental mode it appends
        /// after fjs's existing bytes; otherwise it does a full save from position zero. When the
        /// document was opened from a path, all of fjs is then copied into that file.
        /// </summary>
        public void WriteToFile()
        {
            // Runs the full Save path once against fjz before fjs is checked for write access.
            this.Save(this.fjz);
            // fjs must be writable. Streams opened read-only by OpenFile or passed in read-only
            // cause a PdfException here.
            if (!this.fjs.CanWrite)
                throw new PdfException(PdfNamedAction.DecryptString("", 9));

            using (PdfWriter writer = new PdfWriter(this.fjs))
            {
                // The writer is moved to writer.Length3() before the incremental write, and
                // WriteDocument then adds only the changed objects.
                if (this.FileStructure.IncrementalUpdate)
                {
                    writer.Seek(writer.Length3());
                    this.WriteDocument(writer);
                }
                else
                {
                    // A full rewrite starts at offset zero of fjs.
                    writer.Seek(0L);
                    this.Save(this.fjs);
                }

                // Documents loaded from bytes or streams have no fkh, so the result stays only in
                // fjs.
                if (string.IsNullOrEmpty(this.fkh))
                    return;

                // The file is opened with FileMode.Open, and the data is written from its first
                // byte.
                using (FileStream file = new FileStream(this.fkh, FileMode.Open, FileAccess.Write))
                {
                    int length = (int)this.fjs.Length;
                    this.fjs.Position = 0L;
                    byte[] data = new byte[length];
                    this.fjs.Read(data, 0, length);
                    file.Write(data, 0, length);
                    file.Flush();
                }
            }
        }

        /// <summary>
        /// Does nothing when a form already exists. Otherwise it creates an empty form, stores a
        /// reference to it in the catalog and registers it, matching the empty-form branch of Form.
        /// </summary>
        public void InitializeForm()
        {
            if (this.fju != null)
                return;
            this.fju = new PdfFormWidget(base.CrossTable);
            this.Catalog.ᜁ(PdfNamedAction.DecryptString("", 16), new spr᳸(this.fju));
            this.Catalog.ᜀ(this.fju);
        }

        /// <summary>
        /// Finds the named signature field, resolves its signature dictionary, reads the bytes
        /// covered by a byte range array and checks them with the parsed signer. An empty name
        /// throws ArgumentException. A form with no fields throws ApplicationException. A missing
        /// signature dictionary returns false. Any failure inside the check becomes an
        /// ArgumentException that names the signature.
        /// </summary>
        internal override bool VerifySignature(string signatureName)
        {
            if (signatureName == null || signatureName == "")
                throw new ArgumentException(PdfNamedAction.DecryptString("", 13));

            PdfFormWidget form = (PdfFormWidget)this.Form;
            // A form that exists but has no fields is an error rather than a false result.
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.DecryptString("", 13));

            PdfSignatureFieldWidget field = this.FindSignatureField(form, signatureName);
            if (field == null)
                throw new ApplicationException(string.Format(PdfNamedAction.DecryptString("", 13), signatureName));

            PdfDictionary fieldDictionary = field.Dictionary;
            try
            {
                PdfDictionary signature;
                // The signature value may be an indirect reference or a direct dictionary. Both
                // forms resolve to the same dictionary.
                if (fieldDictionary.ᜈ(PdfNamedAction.DecryptString("", 13)) is spr᳸)
                    signature = (fieldDictionary.ᜈ(PdfNamedAction.DecryptString("", 13)) as spr᳸).ᜅ() as PdfDictionary;
                else
                    signature = fieldDictionary.ᜈ(PdfNamedAction.DecryptString("", 13)) as PdfDictionary;

                // A field with no signature dictionary, such as an unsigned field, counts as
                // unverified, not as an error.
                if (signature == null)
                    return false;

                PdfArray byteRange = signature.ᜈ(PdfNamedAction.DecryptString("", 13)) as PdfArray;
                // The byte range array is looked up under a second entry when the first lookup
                // yields no array.
                if (byteRange == null)
                    byteRange = signature.ᜈ(PdfNamedAction.DecryptString("", 13)) as PdfArray;

                byte[] signedData = this.ReadByteRange(byteRange);
                // The following field is the next field in the form. For the last field it is the
                // field itself, so with fields [A, B], verifying A checks the signer against B's
                // range, and verifying B uses B's own range.
                PdfSignatureFieldWidget following = this.FindFollowingSignatureField(form, signatureName);
                PdfDictionary followingDictionary = following == null ? null : following.Dictionary;

                // The following field's range is used only when that field carries a string entry
                // whose text differs from the requested name.
                if (followingDictionary != null
                    && followingDictionary.ᜈ(PdfNamedAction.DecryptString("", 13)) != null
                    && (followingDictionary.ᜈ(PdfNamedAction.DecryptString("", 13)) as PdfString).Text != signatureName)
                {
                    byteRange = followingDictionary.ᜈ(PdfNamedAction.DecryptString("", 13)) as PdfArray;
                    if (byteRange == null)
                        byteRange = followingDictionary.ᜈ(PdfNamedAction.DecryptString("", 13)) as PdfArray;
                    byte[] followingData = this.ReadByteRange(byteRange);
                    return SignatureParser.ParseSigner(signature).ᜀ(followingData);
                }

                // The check falls back to the data covered by the field's own signature byte
                // range.
                return SignatureParser.ParseSigner(signature).ᜀ(signedData);
            }
            catch (Exception)
            {
                // The original exception is discarded, so callers see only the formatted message
                // with the signature name.
                throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 13), signatureName));
            }
        }

        /// <summary>
        /// Returns the first signature field in form order whose Signature.SignatureName equals the
        /// name, or whose dictionary holds a string entry with that text. Fields that are not
        /// signature fields are skipped. No match returns null.
        /// </summary>
        private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
        {
            PdfSignatureFieldWidget field = null;
            for (int index = 0; index < form.FieldsWidget.Count; index++)
            {
                field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                PdfDictionary dictionary = field.Dictionary;
                // The Signature object is checked before the dictionary, so a field that matches
                // either way is found on the first test.
                if (field.Signature != null && field.Signature.SignatureName == signatureName)
                    return field;

                if (dictionary != null
                    && dictionary.ᜈ(PdfNamedAction.DecryptString("", 14)) != null
                    && (dictionary.ᜈ(PdfNamedAction.DecryptString("", 14)) as PdfString).Text == signatureName)
                    return field;
            }
            return null;
        }

        /// <summary>
        /// Returns true when any signature field has a referenced dictionary carrying a certain
        /// name value. Failing that, it returns true when the catalog's dereferenced dictionary
        /// holds a certain entry. The same lookups drive RemoveSignatureFields.
        /// </summary>
        internal bool HasSignatures()
        {
            PdfFormWidget form = (PdfFormWidget)this.Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.DecryptString("", 14));

            // Only signature fields that hold the array entry are examined. Each array item is
            // dereferenced as a dictionary and compared by the text of one of its values.
            for (int index = 0; index < form.FieldsWidget.Count; index++)
            {
                PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                PdfDictionary dictionary = field.Dictionary;
                if (!dictionary.ᜆ(PdfNamedAction.DecryptString("", 14)))
                    continue;

                PdfArray references = PdfDocumentWriter2.Dereference(dictionary.ᜈ(PdfNamedAction.DecryptString("", 14))) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ᜆ(PdfNamedAction.DecryptString("", 14))
                        && (PdfDocumentWriter2.Dereference(reference.ᜈ(PdfNamedAction.DecryptString("", 14))) as PdfString).Text == PdfNamedAction.DecryptString("", 14))
                        return true;
                }
            }

            // When no field matched, the decision falls to a dictionary in the catalog. Without
            // that dictionary the result is false.
            PdfDictionary permissions = PdfDocumentWriter2.Dereference(this.Catalog.ᜈ(PdfNamedAction.DecryptString("", 14))) as PdfDictionary;
            if (permissions == null)
                return false;
            return permissions.ᜆ(PdfNamedAction.DecryptString("", 14));
        }

        /// <summary>
        /// Uses the same per-field test as HasSignatures, but removes each matching field from the
        /// form. It then deletes the catalog entry that HasSignatures falls back on, so afterwards
        /// HasSignatures can only report fields that did not match.
        /// </summary>
        internal void RemoveSignatureFields()
        {
            PdfFormWidget form = (PdfFormWidget)this.Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.DecryptString("", 9));

            for (int index = 0; index < form.FieldsWidget.Count; index++)
            {
                PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                PdfDictionary dictionary = field.Dictionary;
                if (!dictionary.ᜆ(PdfNamedAction.DecryptString("", 9)))
                    continue;

                PdfArray references = PdfDocumentWriter2.Dereference(dictionary.ᜈ(PdfNamedAction.DecryptString("", 9))) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    // A field is removed once for every referenced dictionary that matches.
                    if (reference.ᜆ(PdfNamedAction.DecryptString("", 9))
                        && (PdfDocumentWriter2.Dereference(reference.ᜈ(PdfNamedAction.DecryptString("", 9))) as PdfString).Text == PdfNamedAction.DecryptString("", 9))
                        form.FieldsWidget.Remove(field);
                }
            }

            // The entry is removed only when both the catalog dictionary and the entry exist.
            PdfDictionary permissions = PdfDocumentWriter2.Dereference(this.Catalog.ᜈ(PdfNamedAction.DecryptString("", 9))) as PdfDictionary;
            if (permissions != null && permissions.ᜆ(PdfNamedAction.DecryptString("", 9)))
                permissions.ᜇ(PdfNamedAction.DecryptString("", 9));
        }

        /// <summary>
        /// Finds the first signature field matching by dictionary text or by
        /// Signature.SignatureName. It then returns the next field in the list cast to a signature
        /// field, which is null when that field is of another type. A match in the last position
        /// returns the match itself.
        /// </summary>
        private PdfSignatureFieldWidget FindFollowingSignatureField(PdfFormWidget form, string signatureName)
        {
            PdfSignatureFieldWidget field = null;
            for (int index = 0; index < form.FieldsWidget.Count; index++)
            {
                field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                PdfDictionary dictionary = field.Dictionary;
                bool matches = dictionary != null
                    && dictionary.ᜈ(PdfNamedAction.DecryptString("", 12)) != null
                    && (dictionary.ᜈ(PdfNamedAction.DecryptString("", 12)) as PdfString).Text == signatureName;
                if (!matches)
                    matches = field.Signature != null && field.Signature.SignatureName == signatureName;
                if (!matches)
                    continue;

                if (index != form.FieldsWidget.Count - 1)
                    return form.FieldsWidget[index + 1] as PdfSignatureFieldWidget;
                return field;
            }
            // With no match, field still holds the cast of the last list item, so the result is
            // that field or null. It is not an explicit not-found value.
            return field;
        }

        /// <summary>
        /// Returns the parsed signer's content bytes for the first field matching by dictionary
        /// text or signature name. It returns null when there is no match or when the signature's
        /// contents entry is a PrimitiveState. Parse failures become an ArgumentException that
        /// names the signature.
        /// </summary>
        internal byte[] GetSignatureContents(string signatureName)
        {
            if (signatureName == null || signatureName == "")
                throw new ArgumentException(PdfNamedAction.DecryptString("", 15));

            PdfFormWidget form = (PdfFormWidget)this.Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.DecryptString("", 15));

            for (int index = 0; index < form.FieldsWidget.Count; index++)
            {
                PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                PdfDictionary dictionary = field.Dictionary;
                bool matches = dictionary != null
                    && dictionary.ᜈ(PdfNamedAction.DecryptString("", 15)) != null
                    && (dictionary.ᜈ(PdfNamedAction.DecryptString("", 15)) as PdfString).Text == signatureName;
                if (!matches)
                    matches = field.Signature != null && field.Signature.SignatureName == signatureName;
                if (!matches)
                    continue;

                try
                {
                    PdfDictionary signature;
                    if (!(dictionary.ᜈ(PdfNamedAction.DecryptString("", 15)) is spr᳸))
                        signature = dictionary.ᜈ(PdfNamedAction.DecryptString("", 15)) as PdfDictionary;
                    else
                        signature = (dictionary.ᜈ(PdfNamedAction.DecryptString("", 15)) as spr᳸).ᜅ() as PdfDictionary;

                    PdfObject contents = signature.ᜈ(PdfNamedAction.DecryptString("", 15));
                    // A PrimitiveState in the contents slot means there is no content to parse,
                    // and the method returns null instead of calling the signer.
                    if (contents is PrimitiveState)
                        return null;
                    return SignatureParser.ParseSigner(signature).ᜄ();
                }
                catch
                {
                    throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 15), signatureName));
                }
            }
            // No signature field matched the name.
            return null;
        }

        /// <summary>
        /// Unlike GetSignatureContents, matching uses only the field dictionary's string entry and
        /// ignores Signature.SignatureName. It returns the raw bytes of a string entry in the
        /// signature dictionary.
        /// </summary>
        internal byte[] GetSignatureByteRange(string signatureName)
        {
            if (signatureName == null || signatureName == "")
                throw new ArgumentException(PdfNamedAction.DecryptString("", 3));

            PdfFormWidget form = (PdfFormWidget)this.Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.DecryptString("", 3));

            for (int index = 0; index < form.FieldsWidget.Count; index++)
            {
                PdfSignatureFieldWidget field = form.FieldsWidget[index] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                PdfDictionary dictionary = field.Dictionary;
                if (dictionary == null
                    || dictionary.ᜈ(PdfNamedAction.DecryptString("", 3)) == null
                    || !((dictionary.ᜈ(PdfNamedAction.DecryptString("", 3)) as PdfString).Text == signatureName))
                    continue;

                try
                {
                    PdfDictionary signature;
                    if (!(dictionary.ᜈ(PdfNamedAction.DecryptString("", 3)) is spr᳸))
                        signature = dictionary.ᜈ(PdfNamedAction.DecryptString("", 3)) as PdfDictionary;
                    else
                        signature = (dictionary.ᜈ(PdfNamedAction.DecryptString("", 3)) as spr᳸).ᜅ() as PdfDictionary;

                    // A missing or non-string entry causes a null dereference that the catch below
                    // turns into ArgumentException.
                    return (signature.ᜈ(PdfNamedAction.DecryptString("", 3)) as PdfString).GetBytes();
                }
                catch
                {
                    throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 3), signatureName));
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the byte range as (start, length) pairs, validates each one against fjs's length
        /// and then concatenates the pieces. For example, [0, 100, 300, 50] on a 400-byte stream
        /// yields 150 bytes: offsets 0 to 99, then 300 to 349. An odd last element is ignored
        /// because the loop runs Count() / 2 times.
        /// </summary>
        private byte[] ReadByteRange(PdfArray byteRange)
        {
            long available = this.fjs.Length;
            long total = 0;
            for (int index = 0; index < byteRange.Count() / 2; index++)
            {
                int start = (byteRange.ᜂ(2 * index) as PdfNumber).GetStatus();
                int length = (byteRange.ᜂ(2 * index + 1) as PdfNumber).GetStatus();
                // The sum is done in long, so a start and length near int.MaxValue cannot wrap
                // before being compared with the stream length.
                if (start < 0 || length < 0 || (long)start + length > available)
                    throw new ArgumentOutOfRangeException("byteRange");
                total += length;
                // The running total is capped at the stream length, which keeps the int cast below
                // within range.
                if (total > available)
                    throw new ArgumentOutOfRangeException("byteRange");
            }

            byte[] data = new byte[(int)total];
            int offset = 0;
            // The second pass trusts the values checked in the first and writes each piece right
            // after the previous one.
            for (int index = 0; index < byteRange.Count() / 2; index++)
            {
                int length = (byteRange.ᜂ(2 * index + 1) as PdfNumber).GetStatus();
                this.ReadAt(data, (byteRange.ᜂ(2 * index) as PdfNumber).GetStatus(), offset, length);
                offset += length;
            }
            return data;
        }

        /// <summary>
        /// Reads at an absolute position in fjs and puts the stream position back afterwards, so
        /// other readers of fjs keep their place.
        /// </summary>
        private int ReadAt(byte[] buffer, int position, int offset, int count)
        {
            long saved = this.fjs.Position;
            this.fjs.Seek(position, SeekOrigin.Begin);
            int read = this.fjs.Read(buffer, offset, count);
            this.fjs.Seek(saved, SeekOrigin.Begin);
            return read;
        }

        /// <summary>
        /// Replaces any cached attachment collection with an empty one and hooks it into the
        /// catalog. Existing attachment references held by callers are no longer the document's
        /// collection.
        /// </summary>
        public PdfAttachmentCollection CreateAttachments()
        {
            this.fkb = new PdfAttachmentCollection();
            this.Catalog.ᜇ();
            this.Catalog.ᜁ().ᜀ(this.fkb);
            return this.fkb;
        }

        /// <summary>
        /// Replaces fjv with an empty collection and stores a reference to it in the catalog,
        /// discarding any outlines already loaded.
        /// </summary>
        public PdfBookmarkCollection CreateBookmarks()
        {
            this.fjv = new PdfBookmarkCollection();
            this.Catalog.ᜁ(PdfNamedAction.DecryptString("", 1), new spr᳸(this.fjv));
            return this.fjv;
        }

        /// <summary>
        /// Takes the incremental path only when all of these hold: the security state matches
        /// whether the file was encrypted; an encrypted file's encryptor is unchanged; incremental
        /// update is on; and the header version, re-read without touching FileStructure, still
        /// equals FileStructure.Version. Any change of encryption or version forces a full rewrite.
        /// </summary>
        public override void Save(Stream stream)
        {
            PdfDocumentWriter2 crossTable = null;
            using (PdfWriter writer = new PdfWriter(stream))
            {
                ᜣ();
                // ReadVersion(false) reads fjs's header on every save but leaves IncrementalUpdate
                // alone.
                if (this.Security.Enabled == this.fjt
                    && (!this.fjt || !this.Security.Encryptor.IsModified())
                    && this.FileStructure.IncrementalUpdate
                    && this.ReadVersion(false) == this.FileStructure.Version)
                {
                    this.CopyOriginal(writer);
                    this.WriteDocument(writer);
                }
                else
                {
                    // For a full rewrite a new cross table is built from the old start xref and
                    // root and swapped in. The finally block restores the original, so the
                    // document keeps reading from fjs after the save, whether or not it succeeds.
                    crossTable = base.CrossTable;
                    base.ᜀ(new PdfDocumentWriter2(crossTable.ReadStartXref(), crossTable.LoadRoot()));
                    base.CrossTable.SetDocument(this);
                    try
                    {
                        this.WriteDocument(writer);
                    }
                    finally
                    {
                        base.ᜀ(crossTable);
                    }
                }
            }
        }

        /// <summary>
        /// A form is created only when there is at least one field to add. Each field is added to
        /// the form together with the page it belongs to.
        /// </summary>
        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
        {
            if (fields.Count > 0 && this.Form == null)
                this.InitializeForm();

            for (int index = 0, count = fields.Count; index < count; index++)
            {
                PdfField field = fields[index];
                this.Form.Fields.ᜀ(field, page);
            }
        }

        /// <summary>
        /// Delegates to the page collection, which receives the source document and its annotation
        /// arrays.
        /// </summary>
        internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
        {
            return this.Pages.ᜀ(document, page, annotations);
        }

        /// <summary>
        /// Usually already filled by SyncDocumentInformation during Load. Otherwise the trailer's
        /// information dictionary is wrapped, or the base class default is used when the trailer
        /// has none.
        /// </summary>
        public override PdfDocumentInformation DocumentInformation
        {
            get
            {
                if (this.fjy == null)
                {
                    PdfDictionary trailer = base.CrossTable.EnsureNewTrailer();
                    PdfDictionary info = PdfDocumentWriter2.Dereference(trailer.ᜈ(PdfNamedAction.DecryptString("", 4))) as PdfDictionary;
                    if (info == null)
                        this.fjy = base.DocumentInformation;
                    else
                        this.fjy = new PdfDocumentInformation(info, this.Catalog);
                }
                return this.fjy;
            }
        }

        /// <summary>
        /// Unlike Form, this never returns null: a missing form is created through InitializeForm
        /// first.
        /// </summary>
        internal override PdfForm GetForm()
        {
            PdfFormWidget form = this.Form as PdfFormWidget;
            if (form == null)
                this.InitializeForm();
            return this.Form;
        }

        /// <summary>
        /// SuppressFinalize follows ReleaseResources, so the finalizer does not run a second,
        /// non-disposing release.
        /// </summary>
        public override void Dispose()
        {
            this.ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        /// <summary>
        /// Guarded by fjx, so repeated Dispose calls, or Close followed by Dispose, release only
        /// once.
        /// </summary>
        private void ReleaseResources(bool disposing)
        {
            if (this.fjx)
                return;
            this.fjx = true;

            // Page renderers are disposed only on the Dispose path, following the standard pattern
            // that keeps finalizers from touching other managed objects.
            if (disposing && this.Pages.Count > 0)
            {
                for (int index = 0; index < this.Pages.Count; index++)
                {
                    PdfPageBase page = this.Pages[index];
                    sprẌ renderer = page.RenderPage;
                    if (renderer != null)
                        renderer.Dispose();
                }
            }

            // fjs is closed only when the document owns it. fjw stays false for the
            // stream-and-password constructor, so a caller's stream is left open.
            if (this.fjw && this.fjs != null)
            {
                this.fjs.Close();
                this.fjs.Dispose();
            }

            // The cleared references make Form and Bookmarks rebuild from the catalog if they are
            // read after disposal.
            this.fjs = null;
            this.fju = null;
            this.MPages = null;
            this.fjv = null;
        }

        /// <summary>
        /// Always ends in Dispose, so after Close the document cannot be saved again whatever
        /// completely is.
        /// </summary>
        public override void Close(bool completely)
        {
            this.m_sections = null;
            base.Close(completely);
            this.Dispose();
        }

        /// <summary>
        /// The copy is shallow, sharing fjs, the cross table and the cached objects with the
        /// original. Disposing either copy closes the shared fjs when fjw is set.
        /// </summary>
        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Rebuilds the catalog's page label number array from fke, one pair per child of the root
        /// pages node: the starting page index, then that child's label. With two child nodes
        /// holding 3 and 2 pages the array becomes [0, label0, 3, label1].
        /// </summary>
        internal void UpdatePageNumbers()
        {
            // A missing page labels dictionary is created and put into the catalog first.
            PdfDictionary pageLabels = this.Catalog.ᜈ(PdfNamedAction.DecryptString("", 12)) as PdfDictionary;
            if (pageLabels == null)
            {
                pageLabels = new PdfDictionary();
                this.Catalog.ᜀ(PdfNamedAction.DecryptString("", 12), pageLabels);
            }

            PdfArray numbers = new PdfArray();
            pageLabels.ᜀ(PdfNamedAction.DecryptString("", 12), numbers);
            PdfObject pagesEntry = this.Catalog.ᜈ(PdfNamedAction.DecryptString("", 12));
            PdfDictionary pages = base.CrossTable.ResolveReference(pagesEntry) as PdfDictionary;
            // Each entry of the root pages node's kids array is expected to be a reference to a
            // node that has its own kids array.
            PdfArray kids = pages.ᜈ(PdfNamedAction.DecryptString("", 12)) as PdfArray;

            int pageIndex = 0;
            for (int index = 0; index < kids.Count(); index++)
            {
                // A null label at a position is replaced by a default PdfPageNumber, so every
                // child still gets a pair.
                PdfPageNumber pageNumber = this.fke[index];
                if (pageNumber == null)
                    pageNumber = new PdfPageNumber();

                numbers.Add(new PdfNumber(pageIndex));
                spr᳸ kidReference = kids.ᜂ(index) as spr᳸;
                PdfDictionary kid = base.CrossTable.ResolveObject(kidReference) as PdfDictionary;
                PdfArray kidPages = kid.ᜈ(PdfNamedAction.DecryptString("", 12)) as PdfArray;
                // The start index moves past all of the child's pages before the next pair is
                // written.
                pageIndex += kidPages.Count();
                numbers.Add(((sprᷦ)pageNumber).ᜀ());
            }
        }

        /// <summary>
        /// Set by ReadEncryption and compared with Security.Enabled by Save.
        /// </summary>
        internal override bool WasEncrypted
        {
            get { return this.fjt; }
        }

        /// <summary>
        /// The stream must be readable and seekable, because the cross table, version reader and
        /// signature helpers all seek in fjs. The order matters: encryption comes before the
        /// catalog, and the catalog before the document information, which uses it.
        /// </summary>
        private void Load(Stream stream)
        {
            if (!stream.CanRead || !stream.CanSeek)
                throw new ArgumentException(PdfNamedAction.DecryptString("", 18), PdfNamedAction.DecryptString("", 18));

            this.fjs = stream;
            sprḺ objects = new sprḺ();
            base.ᜀ(objects);
            this.m_sections = new PdfSectionCollection(this);
            // The cross table is bound to this document before being installed, so objects it
            // loads can find their owner.
            PdfDocumentWriter2 crossTable = new PdfDocumentWriter2(stream);
            crossTable.SetDocument(this);
            base.ᜀ(crossTable);
            // fjt must be known before SyncDocumentInformation, which only merges XMP values into
            // the information dictionary for encrypted files.
            this.fjt = this.ReadEncryption();
            base.ᜀ(this.CreateCatalog());
            this.SyncDocumentInformation();
            this.ReadFileVersion();
            this.ReadTaggedFlag();

            // Returns early when the catalog lacks this entry. ApplyCatalogFlag runs only when the
            // entry is a boolean-like sprំ for which ᜃ() is true.
            if (!this.Catalog.ᜆ(PdfNamedAction.DecryptString("", 18)))
                return;
            PdfObject flag = this.Catalog.ᜈ(PdfNamedAction.DecryptString("", 18));
            if (flag is sprំ && (flag as sprំ).ᜃ())
                this.ApplyCatalogFlag();
        }

        private void ApplyCatalogFlag()
        {
        }

        /// <summary>
        /// Sets FileStructure.TaggedPdf from a boolean inside a dictionary read from the cross
        /// table trailer. It leaves TaggedPdf unchanged when the dictionary or the flag is absent.
        /// </summary>
        private void ReadTaggedFlag()
        {
            PdfDictionary markInfo = base.CrossTable.Trailer.ᜈ(PdfNamedAction.DecryptString("", 17)) as PdfDictionary;
            if (markInfo == null || !markInfo.ᜆ(PdfNamedAction.DecryptString("", 17)))
                return;
            sprំ marked = markInfo.ᜈ(PdfNamedAction.DecryptString("", 17)) as sprំ;
            this.FileStructure.TaggedPdf = marked.ᜃ();
        }

        /// <summary>
        /// Passes true so that a header mapping to Version1_2 also turns incremental update off.
        /// </summary>
        private void ReadFileVersion()
        {
            this.FileStructure.Version = this.ReadVersion(true);
        }

        /// <summary>
        /// Reads the header from offset zero of fjs. The first token must start with a set prefix,
        /// and the next token is looked up in a shared eight-entry table. Any failure leaves the
        /// default Version1_5. Codes 0 to 7 map to Version1_0 through Version1_7.
        /// </summary>
        private PdfVersion ReadVersion(bool updateStructure)
        {
            PdfVersion version = PdfVersion.Version1_5;
            sprᰶ reader = new sprᰶ(this.fjs);
            reader.ᜁ(0L);
            string token = reader.ᜂ();
            // A file whose first token lacks the prefix is treated as Version1_5 and raises no
            // error.
            if (!token.StartsWith(PdfNamedAction.DecryptString("", 11)))
                return version;

            token = reader.ᜂ();
            if (token == null)
                return version;

            // The table is static and built on first use, then reused by every document.
            if (LookupTables.StringCodeTable16 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(8);
                table.Add(PdfNamedAction.DecryptString("", 11), 0);
                table.Add(PdfNamedAction.DecryptString("", 11), 1);
                table.Add(PdfNamedAction.DecryptString("", 11), 2);
                table.Add(PdfNamedAction.DecryptString("", 11), 3);
                table.Add(PdfNamedAction.DecryptString("", 11), 4);
                table.Add(PdfNamedAction.DecryptString("", 11), 5);
                table.Add(PdfNamedAction.DecryptString("", 11), 6);
                table.Add(PdfNamedAction.DecryptString("", 11), 7);
                LookupTables.StringCodeTable16 = table;
            }

            int code;
            // A token that is not in the table keeps the default version, for the same reason as a
            // missing token.
            if (!LookupTables.StringCodeTable16.TryGetValue(token, out code))
                return version;

            switch (code)
            {
                case 0:
                    version = PdfVersion.Version1_0;
                    break;
                case 1:
                    version = PdfVersion.Version1_1;
                    break;
                case 2:
                    version = PdfVersion.Version1_2;
                    // Only the code 2 case changes FileStructure, and only when called from
                    // ReadFileVersion.
                    if (updateStructure)
                        this.FileStructure.IncrementalUpdate = false;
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
        /// Builds the catalog from the trailer and records it in PdfObjects under the trailer
        /// dictionary before CheckCatalogFlags inspects it.
        /// </summary>
        private spr᪽ CreateCatalog()
        {
            spr᪽ catalog = new spr᪽(this, base.CrossTable.Trailer);
            this.PdfObjects.ᜀ(base.CrossTable.Trailer, catalog);
            PdfDictionary dictionary = catalog;
            if (dictionary != null)
                this.CheckCatalogFlags(dictionary);
            return catalog;
        }

        /// <summary>
        /// Sets IsModified when a catalog entry, stored directly or by reference, holds either of
        /// two entries. A second catalog entry is checked the same way only if the first did not
        /// already set the flag.
        /// </summary>
        private void CheckCatalogFlags(PdfDictionary catalog)
        {
            if (catalog.ᜆ(PdfNamedAction.DecryptString("", 6)))
            {
                if (catalog.ᜈ(PdfNamedAction.DecryptString("", 6)) is spr᳸)
                {
                    spr᳸ reference = catalog.ᜈ(PdfNamedAction.DecryptString("", 6)) as spr᳸;
                    PdfDictionary dictionary = reference.ᜅ() as PdfDictionary;
                    if (dictionary != null && dictionary.ᜆ(PdfNamedAction.DecryptString("", 6)))
                        this.IsModified = true;
                    else if (dictionary != null && dictionary.ᜆ(PdfNamedAction.DecryptString("", 6)))
                        this.IsModified = true;
                }
                else if (catalog.ᜈ(PdfNamedAction.DecryptString("", 6)) is PdfDictionary)
                {
                    PdfDictionary dictionary = catalog.ᜈ(PdfNamedAction.DecryptString("", 6)) as PdfDictionary;
                    if (dictionary.ᜆ(PdfNamedAction.DecryptString("", 6)))
                        this.IsModified = true;
                    else if (dictionary.ᜆ(PdfNamedAction.DecryptString("", 6)))
                        this.IsModified = true;
                }
            }

            // The second check is skipped once the flag is set, because it can only set the same
            // flag again.
            if (this.IsModified)
                return;

            if (!catalog.ᜆ(PdfNamedAction.DecryptString("", 6)))
                return;

            if (catalog.ᜈ(PdfNamedAction.DecryptString("", 6)) is spr᳸)
            {
                spr᳸ reference = catalog.ᜈ(PdfNamedAction.DecryptString("", 6)) as spr᳸;
                PdfDictionary dictionary = reference.ᜅ() as PdfDictionary;
                if (dictionary != null && dictionary.ᜆ(PdfNamedAction.DecryptString("", 6)))
                    this.IsModified = true;
                else if (dictionary != null && dictionary.ᜆ(PdfNamedAction.DecryptString("", 6)))
                    this.IsModified = true;
            }
            else if (catalog.ᜈ(PdfNamedAction.DecryptString("", 6)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.ᜈ(PdfNamedAction.DecryptString("", 6)) as PdfDictionary;
                if (dictionary.ᜆ(PdfNamedAction.DecryptString("", 6)))
                    this.IsModified = true;
                else if (dictionary.ᜆ(PdfNamedAction.DecryptString("", 6)))
                    this.IsModified = true;
            }
        }

        /// <summary>
        /// Reads the trailer's information entry. A value that is not a reference is wrapped in a
        /// new spr᳸ before dereferencing. For encrypted files with XMP metadata, each of six
        /// information entries that is present is overwritten with the matching XMP value, when
        /// that value is non-empty and differs. The result is cached as fjy and registered in
        /// PdfObjects.
        /// </summary>
        private void SyncDocumentInformation()
        {
            PdfDictionary info = null;
            PdfObject infoEntry = base.CrossTable.EnsureNewTrailer().ᜈ(PdfNamedAction.DecryptString("", 15));
            if (infoEntry != null)
            {
                if (infoEntry is spr᳸)
                {
                    info = PdfDocumentWriter2.Dereference(infoEntry) as PdfDictionary;
                }
                else
                {
                    spr᳸ reference = new spr᳸(infoEntry);
                    info = PdfDocumentWriter2.Dereference(reference) as PdfDictionary;
                }
            }

            // This merge runs only for encrypted documents (fjt) whose catalog provides XMP
            // metadata through ᜊ().
            if (info != null && this.fjt && this.Catalog.ᜊ() != null)
            {
                XmpMetadata metadata = this.Catalog.ᜊ();

                // Each block replaces an entry only when it already exists, so no new information
                // entries are added.
                if (info.ᜆ(PdfNamedAction.DecryptString("", 15))
                    && metadata.PDFSchema != null
                    && metadata.PDFSchema.ᜅ() != string.Empty
                    && metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.DecryptString("", 15)) as PdfString).Text)
                    info.ᜀ(PdfNamedAction.DecryptString("", 15), new PdfString(metadata.PDFSchema.ᜅ()));

                if (info.ᜆ(PdfNamedAction.DecryptString("", 15))
                    && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
                    && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                    && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.DecryptString("", 15)) as PdfString).Text)
                    info.ᜀ(PdfNamedAction.DecryptString("", 15), new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));

                if (info.ᜆ(PdfNamedAction.DecryptString("", 15))
                    && metadata.DublinCoreSchema != null
                    && metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                    && metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.DecryptString("", 15)) as PdfString).Text)
                    info.ᜀ(PdfNamedAction.DecryptString("", 15), new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));

                if (info.ᜆ(PdfNamedAction.DecryptString("", 15))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.ᜌ() != string.Empty
                    && metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.DecryptString("", 15)) as PdfString).Text)
                    info.ᜀ(PdfNamedAction.DecryptString("", 15), new PdfString(metadata.BasicSchema.ᜌ()));

                // The two dates are compared as ToString() text but written back with a fixed
                // format string, so the stored text can differ from the compared text.
                if (info.ᜆ(PdfNamedAction.DecryptString("", 15))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.ᜅ().ToString() != string.Empty
                    && metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.DecryptString("", 15)) as PdfString).Text)
                {
                    DateTime created = metadata.BasicSchema.ᜅ();
                    info.ᜀ(PdfNamedAction.DecryptString("", 15), new PdfString(created.ToString(PdfNamedAction.DecryptString("", 15))));
                }

                if (info.ᜆ(PdfNamedAction.DecryptString("", 15))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.ᜋ().ToString() != string.Empty
                    && metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.DecryptString("", 15)) as PdfString).Text)
                {
                    DateTime modified = metadata.BasicSchema.ᜋ();
                    info.ᜀ(PdfNamedAction.DecryptString("", 15), new PdfString(modified.ToString(PdfNamedAction.DecryptString("", 15))));
                }
            }

            // Without an information dictionary fjy stays null, and the DocumentInformation getter
            // later builds one.
            if (info != null)
            {
                this.fjy = new PdfDocumentInformation(info, this.Catalog);
                this.PdfObjects.ᜀ(info, ((sprᷦ)this.fjy).ᜀ());
            }
        }

        /// <summary>
        /// Returns false when the cross table has no encryption dictionary. Otherwise the trailer
        /// must hold an ID entry, whose first element is used together with fjr to open the
        /// handler. A wrong password closes the document and throws. On success the handler becomes
        /// the document's encryptor and the cross table's reader source.
        /// </summary>
        private bool ReadEncryption()
        {
            bool encrypted = false;
            PdfDictionary trailer = base.CrossTable.EnsureNewTrailer();
            PdfDictionary encryptDictionary = base.CrossTable.LoadRoot();
            if (encryptDictionary == null)
                return encrypted;

            // A missing password is tried as the empty string, so files with only an owner
            // password open without one.
            if (this.fjr == null)
                this.fjr = string.Empty;

            PdfObject idEntry = trailer.ᜈ(PdfNamedAction.DecryptString("", 3));
            // An encrypted file without an ID entry cannot be opened and throws
            // PdfDocumentException.
            if (idEntry == null)
                throw new PdfDocumentException(PdfNamedAction.DecryptString("", 3));

            PdfArray ids = idEntry as PdfArray;
            PdfString firstId = ids.ᜂ(0) as PdfString;
            encrypted = true;
            EncryptionHandler handler = new EncryptionHandler();
            // An optional boolean in the encryption dictionary is passed to IsMd5Enabled before
            // the dictionary is loaded into the handler.
            if (encryptDictionary != null && encryptDictionary.ᜆ(PdfNamedAction.DecryptString("", 3)))
                handler.IsMd5Enabled((encryptDictionary.ᜈ(PdfNamedAction.DecryptString("", 3)) as sprំ).ᜃ());

            handler.LoadFromDictionary(encryptDictionary);
            if (!handler.TryLoadIdentity(this.fjr, firstId))
            {
                // The public constructors set fjw only after Load returns, so this Close does not
                // close fjs.
                this.Close(true);
                throw new PdfDocumentException(PdfNamedAction.DecryptString("", 3));
            }

            encryptDictionary.ᜃ(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = handler;
            base.ᜀ(security);
            // Later object reads through the cross table go through the handler.
            base.CrossTable.ApplyReaderSource(handler);
            return encrypted;
        }

        /// <summary>
        /// Reads the form dictionary from the catalog. When it yields no fields and the catalog has
        /// the second entry, that entry's dictionary is returned instead. The result can be null,
        /// and Form then falls back to its empty-form or null branch.
        /// </summary>
        private PdfDictionary GetAcroForm()
        {
            spr᪽ catalog = this.Catalog;
            PdfDictionary acroForm = PdfDocumentWriter2.Dereference(catalog.ᜈ(PdfNamedAction.DecryptString("", 17))) as PdfDictionary;
            PdfArray fields = new PdfArray();
            if (acroForm != null && acroForm.ᜆ(PdfNamedAction.DecryptString("", 17)))
                fields = acroForm.ᜈ(PdfNamedAction.DecryptString("", 17)) as PdfArray;

            if (catalog.ᜆ(PdfNamedAction.DecryptString("", 17)) && fields.Count() == 0)
                acroForm = PdfDocumentWriter2.Dereference(catalog.ᜈ(PdfNamedAction.DecryptString("", 17))) as PdfDictionary;
            return acroForm;
        }

        /// <summary>
        /// Returns null when the catalog has no names dictionary, which makes Attachments create a
        /// new collection.
        /// </summary>
        private PdfDictionary GetNamesDictionary()
        {
            spr᪽ catalog = this.Catalog;
            PdfDictionary names = PdfDocumentWriter2.Dereference(catalog.ᜈ(PdfNamedAction.DecryptString("", 8))) as PdfDictionary;
            return names;
        }

        /// <summary>
        /// Page labels are rewritten only when PageLabel was assigned since loading. The cross
        /// table then writes to the writer, and a WidgetEventArgs wrapping the writer is passed to
        /// base.ᜀ.
        /// </summary>
        private void WriteDocument(PdfWriter writer)
        {
            writer.SetDocument(this);
            if (this.fkf)
                this.UpdatePageNumbers();
            base.CrossTable.ᜅ(writer);
            WidgetEventArgs args = new WidgetEventArgs(writer);
            base.ᜀ(args);
        }

        /// <summary>
        /// Copies all of fjs from offset zero into the writer, so the incremental write that
        /// follows appends after an exact copy of the loaded file. fjs's position is left at the
        /// end.
        /// </summary>
        private void CopyOriginal(PdfWriter writer)
        {
            long length = this.fjs.Length;
            byte[] data = new byte[length];
            this.fjs.Position = 0L;
            // The whole file is read into a single array, so its length is cast to int here.
            this.fjs.Read(data, 0, (int)length);
            writer.WriteBytes(data);
        }

        /// <summary>
        /// Copies the whole stream from position zero into memory, drops trailing zero bytes and
        /// returns a new MemoryStream with the rest. The source must be seekable and report its
        /// Length. For example, a 10-byte stream ending in two zero bytes yields the first 8 bytes.
        /// </summary>
        private Stream TrimTrailingZeros(Stream stream)
        {
            byte[] data = new byte[stream.Length];
            stream.Position = 0L;
            stream.Read(data, 0, data.Length);

            // Scans backwards from the last byte and stops at the first non-zero one.
            int last = data.Length - 1;
            while (data[last] == 0)
                last--;

            // The returned stream is left positioned at its end after the Write below.
            byte[] trimmed = new byte[last + 1];
            Array.Copy(data, trimmed, last + 1);
            MemoryStream result = new MemoryStream();
            result.Write(trimmed, 0, trimmed.Length);
            return result;
        }
    }
