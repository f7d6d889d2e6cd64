/*
 * Loads an existing PDF from a path, byte array or stream and saves it back, either after the
 * original bytes or as a full rewrite. Every constructor first copies the input into an in-memory
 * stream without its trailing zero bytes. Load then builds the cross table, applies the password,
 * and reads the catalog, version and mark info, keeping that copy in pno for all later reads.
 * Form, attachments, bookmarks and conformance level are resolved lazily from the catalog and
 * cached in fields, and the signature methods find signature fields in the form and check their
 * signed byte ranges against pno. Save picks incremental or full writing from the encryption,
 * IncrementalUpdate and version state, and ReleaseResources closes the streams once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
    {
        /// <summary>
        /// Backed by pod; DetectModifications sets it to true while the catalog is loaded, and no
        /// code in this class sets it back to false.
        /// </summary>
        internal bool IsDirty
        {
            get { return pod; }
            set { pod = value; }
        }
        /// <summary>
        /// The getter returns poa, but the setter appends the value to the pob collection rather
        /// than storing it, so each assignment adds one entry that BuildPageLabels later reads by
        /// page tree kid index.
        /// </summary>
        public override PdfPageNumber PageNumbering
		{
			get{return poa;}
			set
            {
                // pob is created on the first assignment, so BuildPageLabels can rely on it
                // whenever poc is set.
                if(pob == null)
                    pob = new PdfPageNumberCollection();

                // poc tells WriteDocument to rebuild the page labels on the next save.
                poc = true;
                pob.Add(value);
            }
		}
        /// <summary>
        /// Stores the password in pnz for callers; Load itself reads the separate field pnn, which
        /// the password constructors fill before loading.
        /// </summary>
        internal string Password
        {
            get { return pnz; }
            set { pnz = value; }
        }
        /// <summary>
        /// Represents the attachments collection of a PDF document.
        /// </summary>
        public override PdfAttachmentCollection Attachments
        {
            // The collection is built once into pny and then reused. A names dictionary from the
            // catalog is wrapped and passed to Catalog.ᜀ; without one, CreateAttachments makes and
            // registers an empty collection.
            get
            {
                if (pny == null)
                {
                    IPdfDictionary attachments = GetNamesDictionary();
                    if (attachments != null)
                    {
                        pny = new PdfAttachmentCollection(attachments, CrossTable);
                        if (pny != null)
                            Catalog.ᜀ(pny);
                    }
                    else
                        this.CreateAttachments();
                }

                return pny;
            }

        }
        /// <summary>
        /// Represents current PDF colorspace.
        /// </summary>
        public override PdfColorSpace ColorSpace
        {
            // Any stored value other than RGB, GrayScale or CMYK is reported as RGB.
            get
            {
                if (pnx == PdfColorSpace.RGB
                    || pnx == PdfColorSpace.GrayScale
                    || pnx == PdfColorSpace.CMYK)
                    return pnx;

                return PdfColorSpace.RGB;
            }
            // Only GrayScale and CMYK are kept as given; every other value, including undefined
            // enum values, is stored as RGB.
            set
            {
                if (value == PdfColorSpace.GrayScale
                    || value == PdfColorSpace.CMYK)
                    pnx = value;
                else
                    pnx = PdfColorSpace.RGB;
            }
        }
        /// <summary>
        /// Backed by poh and not set in this class; the Form getter checks it to decide whether to
        /// create an empty form for a document that has none.
        /// </summary>
        public bool IsLoaded
        {
            get { return poh; }
            set { poh = value; }
        }
        /// <summary>
        /// Represents the Acroform field of a PDF document.
        /// </summary>
        public override PdfForm Form
        {
            // The form is resolved once into pnq, trying three sources in turn: the dictionary
            // from GetPageTreeRoot, then a new empty form for a document marked IsLoaded, then a
            // scan of page annotations.
            get
            {
                if (pnq == null)
                {
                    IPdfDictionary acroform = GetPageTreeRoot();
                    if (acroform != null)
                    {
                        pnq = new PdfFormWidget(acroform, CrossTable);
                        if (pnq != null)
                            Catalog.ᜀ(pnq);
                    }
                    else if (IsLoaded == true)
                    {
                        // The new form is stored in the catalog through a reference holder and
                        // also passed to Catalog.ᜀ, the same steps EnsureFormWidget takes.
                        pnq = new PdfFormWidget(CrossTable);
                        Catalog.ᜁ(Pdf3DRendermode.b("", 4), new PdfReferenceHolder(pnq));
                        Catalog.ᜀ(pnq);
                    }
                    // pnr allows only one page scan per document, so a document whose pages yield
                    // no fields keeps returning null without rescanning.
                    if (pnq == null && pnr == false)
                    {
                        pnr = true;
                        LoadPageWidgetFields();
                    }
                    // Only for a form built from a dictionary, a boolean entry of that dictionary
                    // goes to pnq.ᜄ; a missing entry or a non-boolean one passes false.
                    if (acroform != null && pnq != null)
                    {
                        if (acroform.ᜆ(Pdf3DRendermode.b("", 4)) && acroform.ᜈ(Pdf3DRendermode.b("", 4)) is PdfBoolean)
                            pnq.ᜄ((acroform.ᜈ(Pdf3DRendermode.b("", 4)) as PdfBoolean).ᜃ());
                        else
                            pnq.ᜄ(false);
                    }
                }
                return pnq;
            }
        }
        /// <summary>
        /// Collects the form fields of the pages when the document has no form of its own.
        /// </summary>
        private void LoadPageWidgetFields()
        {
            // The throwaway form only turns annotations into fields through FieldsWidget.ᜀ. Each
            // matching annotation and its field go into pnq, which is created and registered on
            // the first match, so pnq stays null when nothing matches.
            PdfFormWidget form = new PdfFormWidget(CrossTable);
            PdfField field = null;
            // Nothing is scanned while the static PdfPageBase.cuh is set.
            if (PdfPageBase.cuh)
                return;

            for (int i = 0; i < Pages.Count; i++)
            {
                // Only PdfPageWidget pages expose TerminalAnnotation, so pages of any other type
                // are skipped.
                if (!(Pages[i] is PdfPageWidget))
                    continue;

                PdfPageWidget page = Pages[i] as PdfPageWidget;
                foreach (IPdfDictionary annotation in page.TerminalAnnotation)
                {
                    field = form.FieldsWidget.ᜀ(annotation);
                    if (field != null)
                    {
                        if (pnq == null)
                        {
                            pnq = new PdfFormWidget(CrossTable);
                            Catalog.ᜀ(pnq);
                        }
                        pnq.TerminalFields.Add(annotation);
                        pnq.FieldsWidget.ᜀ(field);
                    }
                }
            }
        }
        /// <summary>
        /// Gets the bookmarks of the document.
        /// </summary>
        public override PdfBookmarkCollection Bookmarks
        {
            // The catalog entry is resolved to a dictionary, wrapped in a collection, and pns.ᜈ()
            // is called on it. Without the entry, an empty collection is created and registered in
            // the catalog. Either result is cached in pns.
            get
            {
                if (pns == null)
                {
                    if (Catalog.ᜆ(Pdf3DRendermode.b("", 6)))
                    {
                        IPdfDictionary bookmarks = PdfCrossTable.ᜂ(Catalog.ᜈ(Pdf3DRendermode.b("", 6))) as IPdfDictionary;

                        pns = new PdfBookmarkCollection(bookmarks, CrossTable);
                        pns.ᜈ();

                    }
                    else
                        pns = this.CreateBookmarks();
                }
                return pns;
            }
        }
        internal PdfFormCollection FormFields
        {
            // Created on first use for this document and reused afterwards.
            get
            {
                if(poi == null)
                    poi = new PdfFormCollection(this);

                return poi;
            }
        }
        /// <summary>
        /// Identifies the conformance level of the document.
        /// </summary>
        public override PdfConformanceLevel ConformanceLevel
        {
            get
            {
                // Any non-None value, whether detected earlier or assigned through the setter, is
                // returned without reading the file again.
                if (pof != PdfConformanceLevel.None)
                    return pof;

                PdfArray outputIntents = Catalog.ᜈ(Pdf3DRendermode.b("", 4)) as PdfArray;
                if (outputIntents != null)
                {
                    for (int i = 0; i < outputIntents.ᜊ(); i++)
                    {
                        // Items of the catalog array may be dictionaries or references to
                        // dictionaries; anything else is skipped.
                        IPdfDictionary intent = outputIntents.ᜂ(i) as IPdfDictionary;
                        if (intent == null && outputIntents.ᜂ(i) is PdfReferenceHolder)
                            intent = (outputIntents.ᜂ(i) as PdfReferenceHolder).ᜅ() as IPdfDictionary;
                        if (intent == null)
                            continue;

                        PdfName subtype = intent.ᜈ(Pdf3DRendermode.b("", 4)) as PdfName;
                        // The first subtype match gives Pdf_A1B and stops the scan. The second
                        // test needs another subtype value plus a matching byte-string value in
                        // the document information dictionary, and gives Pdf_X1A2001.
                        if (subtype.ᜅ() == Pdf3DRendermode.b("", 4))
                        {
                            pof = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if (subtype.ᜅ() == Pdf3DRendermode.b("", 4) && DocumentInformation.Dictionary.ᜆ(Pdf3DRendermode.b("", 4)))
                        {
                            PdfByteString value = DocumentInformation.Dictionary.ᜈ(Pdf3DRendermode.b("", 4)) as PdfByteString;
                            if (value.ᜆ() == Pdf3DRendermode.b("", 4))
                            {
                                pof = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }

                // XMP metadata is consulted only when the catalog array is missing or gave
                // Pdf_A1B, so a Pdf_X1A2001 result is returned directly. A failed XMP match resets
                // pof to None, so an array-based Pdf_A1B survives only if the metadata confirms
                // A1B or A1A.
                if (outputIntents == null || pof == PdfConformanceLevel.Pdf_A1B)
                {
                    string partName = Pdf3DRendermode.b("", 4);
                    string levelName = Pdf3DRendermode.b("", 4);
                    XmlElement xmlElement = this.DocumentInformation.XmpMetadata.Xmpmeta;
                    bool flag = false;
                    // Only children and grandchildren of the Xmpmeta element are examined. Each
                    // grandchild is tested first by its two attributes, then by its child elements
                    // when its inner XML contains a marker string. flag carries the first match
                    // out of both loops.
                    foreach (XmlNode xmlNode in xmlElement.ChildNodes)
                    {
                        foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
                        {
                            XmlAttribute xmlAttribute = xmlNode2.Attributes[partName];
                            XmlAttribute xmlAttribute2 = xmlNode2.Attributes[levelName];
                            if (xmlAttribute != null && xmlAttribute2 != null
                                && xmlAttribute.Value == Pdf3DRendermode.b("", 4)
                                && xmlAttribute2.Value == Pdf3DRendermode.b("", 4))
                            {
                                this.pof = PdfConformanceLevel.Pdf_A1B;
                                flag = true;
                                break;
                            }
                            if (xmlNode2.InnerXml.Contains(Pdf3DRendermode.b("", 4)))
                            {
                                if (xmlNode2[partName] != null && xmlNode2[partName].InnerText == Pdf3DRendermode.b("", 4)
                                    && xmlNode2[levelName] != null && xmlNode2[levelName].InnerText == Pdf3DRendermode.b("", 4))
                                {
                                    this.pof = PdfConformanceLevel.Pdf_A1B;
                                    flag = true;
                                    break;
                                }
                                if (xmlNode2[partName] != null && xmlNode2[partName].InnerText == Pdf3DRendermode.b("", 4)
                                    && xmlNode2[levelName] != null && xmlNode2[levelName].InnerText == Pdf3DRendermode.b("", 4))
                                {
                                    this.pof = PdfConformanceLevel.Pdf_A1A;
                                    flag = true;
                                    break;
                                }
                            }
                        }
                        if (flag)
                            break;
                    }

                    // With no match, including metadata without grandchildren, the result is None,
                    // which is not cached, so the next read repeats the whole detection.
                    if (!flag)
                        this.pof = PdfConformanceLevel.None;
                }

                return pof;
            }
            // A level other than None makes the getter return it unchanged; assigning None makes
            // the next read detect again.
            set
            {
                this.pof = value;
            }
        }
        /// <summary>
        /// Creates a PDF document instance from the specified file.
        /// </summary>
        /// <param name="filePath">The full path of the PDF file.</param>
        /// <remarks>A password is not required.</remarks>
        public PdfFileDocument(string filePath)
            : this(PdfFileDocument.OpenFile(filePath), true)
        {
            // pnt makes ReleaseResources close pno, and poe records the path that SaveToFile
            // writes back to.
            pnt = true;
            poe = filePath;
        }

        /// <summary>
        /// Creates a PDF document instance from the specified file and opens the document, using a specified password.
        /// </summary>
        /// <param name="filePath">The full path of the PDF file.</param>
        /// <param name="userPassword">The user password for an encrypted PDF document.</param>
        public PdfFileDocument(string filePath, string userPassword)
            : this(PdfFileDocument.OpenFile(filePath), userPassword)
        {
            // The chained stream-and-password constructor rejects a null password, so a null
            // userPassword throws ArgumentNullException before anything is stored here.
            pnt = true;
            Password = userPassword;
            poe = filePath;
        }

        /// <summary>
        /// Opens a PDF document from an array of bytes.
        /// </summary>
        /// <param name="buffer">The byte array representing a PDF document.</param>
        public PdfFileDocument(byte[] buffer)
            : this(PdfFileDocument.CreateStream(buffer), true)
        {
            // No path is recorded, so SaveToFile on this document saves into pnw and copies
            // nothing to disk.
            pnt = true;
        }

        /// <summary>
        /// Opens a PDF document from an array of bytes, using a specified password.
        /// </summary>
        /// <param name="buffer">The byte array representing a PDF document.</param>
        /// <param name="userPassword">The user password for an encrypted document.</param>
        public PdfFileDocument(byte[] buffer, string userPassword)
            : this(PdfFileDocument.CreateStream(buffer), userPassword)
        {
            Password = userPassword;
            pnt = true;
        }

        /// <summary>
        /// Opens a PDF document from a user-supplied stream.
        /// </summary>
        /// <param name="inputStream">The stream that offers random access to a PDF document.</param>
        /// <param name="isClosed">If true, the inputStream will be closed after the document is opened.</param>
        internal PdfFileDocument(Stream inputStream, bool isClosed)
        {
            pnw = new MemoryStream();

            if (inputStream == null)
                throw new ArgumentNullException(Pdf3DRendermode.b("", 12));
            else
            {
                // The input is copied into a new MemoryStream without trailing zeros, so the
                // caller's stream can be disposed before Load; the copy, not the input, becomes
                // pno.
                Stream s = this.TrimTrailingZeros(inputStream);
                if (isClosed)
                    inputStream.Dispose();

                Load(s);
            }
        }

        internal PdfFileDocument(Stream inputStream, string userPassword, bool isClosed)
        {
            pnw = new MemoryStream();
            if (inputStream == null)
                throw new ArgumentNullException(Pdf3DRendermode.b("", 18));
            else
            {
                Stream s = this.TrimTrailingZeros(inputStream);
                if (isClosed)
                    inputStream.Dispose();
                // pnn must hold the password before Load, because Load hands it by reference to
                // Security.ᜀ.
                pnn = userPassword;
                this.Load(s);
            }
        }

        /// <summary>
        /// Opens a PDF document from a user-supplied stream.
        /// </summary>
        /// <param name="inputStream">The stream that offers random access to a PDF document.</param>
        public PdfFileDocument(Stream inputStream)
        {
            pnw = new MemoryStream();
            if (inputStream == null)
                throw new ArgumentNullException(Pdf3DRendermode.b("", 11));
            else
            {
                // The caller's stream is not disposed here. Only the trimmed copy is kept, and pnt
                // makes ReleaseResources close that copy.
                Stream s = this.TrimTrailingZeros(inputStream);
                this.Load(s);
                pnt = true;
            }

        }


        /// <summary>
        /// Opens a PDF document from a user-supplied stream.
        /// </summary>
        /// <param name="inputStream">The stream that offers random access to a PDF document.</param>
        /// <param name="userPassword">Password for an encrypted document.</param>
        public PdfFileDocument(Stream inputStream, string userPassword)
        {
            // Both arguments are required; a null password throws, so callers without one use the
            // single-argument overload.
            pnw = new MemoryStream();
            if (inputStream == null)
                throw new ArgumentNullException(Pdf3DRendermode.b("", 13));
            else if (userPassword == null)
                throw new ArgumentNullException(Pdf3DRendermode.b("", 13));
            else
            {
                // The password is stored before loading, as Load reads pnn.
                pnn = userPassword;
                Stream s = this.TrimTrailingZeros(inputStream);
                this.Load(s);
            }

        }

        /// <summary>
        /// Runs only when Dispose was not called, since Dispose suppresses finalization. Passing
        /// false skips the page renderers but still closes the streams.
        /// </summary>
        ~PdfFileDocument()
        {
			ReleaseResources(false);
        }
        /// <summary>
        /// Opens the file for reading.
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        /// <returns>The file stream</returns>
        private static Stream OpenFile(string filename)
        {

            if (filename == null)
                throw new ArgumentNullException("path");
            // A missing file throws ArgumentException rather than FileNotFoundException.
            if (File.Exists(filename))
            {
                FileInfo fileInfo = new FileInfo(filename);
                // The flag is true when the ReadOnly attribute is absent; then the file is opened
                // for reading with FileShare.Read, falling back to OpenRead if that fails with
                // IOException. A file marked read-only goes straight to OpenRead.
                bool isFileReadOnly = (((fileInfo.Attributes & FileAttributes.ReadOnly) == 0));
                if (isFileReadOnly)
                {
                    FileStream fs;
                    try
                    { fs = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read); }
                    catch (IOException)
                    { fs = fileInfo.OpenRead(); }

                    return fs;
                }
                return fileInfo.OpenRead();
            }
            else
                throw new ArgumentException(string.Empty, string.Empty);
        }
        /// <summary>
        /// Represent a byte array as a stream object.
        /// </summary>
        /// <returns></returns>
        private static Stream CreateStream(byte[] bytes)
        {
            // The MemoryStream wraps the caller's array; the chained constructor copies its
            // contents and then disposes the wrapper.
            if (bytes == null)
                throw new ArgumentNullException("bytes");
            else
            {
                MemoryStream stream = new MemoryStream(bytes);
                return stream;
            }
        }
        /// <summary>
        /// Saves all the modifications made to the document to the original PDF file.
        /// </summary>
        public void SaveToFile()
        {
			// pno is the trimmed in-memory copy made at load time, so CanWrite describes that
			// copy, not the file on disk.
			pno.Position = 0L;
            if (pno.CanWrite == false)
				throw new PdfException(Pdf3DRendermode.b("", 17));

			using (PdfWriter writer = new PdfWriter(pno))
			{
                // This test matches Save's, except that it checks pno.CanWrite instead of the
                // version. Save repeats its own test, including the version, and may still rewrite
                // fully into pno.
                if (Security.Enabled == pnp && (!pnp || !Security.Encryptor.gja())
                    && this.FileStructure.IncrementalUpdate && pno.CanWrite)
				{
					// The writer's ᜁ is called with 0 before Save writes the document into pno
					// itself.
					writer.ᜁ(0L);
					this.Save(pno);
				}
				else
				{
					// Otherwise the document is saved into the scratch stream pnw. When a path is
					// recorded in poe, the contents of pno are then copied into that file from its
					// start.
					this.Save(this.pnw);
					if (!string.IsNullOrEmpty(poe))
					{
						FileStream fileStream = new FileStream(poe, FileMode.Open, FileAccess.Write);
						try
						{
							// The whole of pno is read into one array sized by an int cast of its
							// length. The file is opened with FileMode.Open, so it must already
							// exist.
							int num = (int)pno.Length;
							pno.Position = 0L;
							byte[] array = new byte[num];
							pno.Read(array, 0, num);
							fileStream.Write(array, 0, num);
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
        }

        /// <summary>
        /// Creates new objects for the form field.
        /// </summary>
        public void EnsureFormWidget()
		{
            // Idempotent: an existing form in pnq is kept. Otherwise a new empty form is created,
            // stored in the catalog through a reference holder and passed to Catalog.ᜀ.
            if (pnq == null)
			{
				pnq = new PdfFormWidget(CrossTable);
				Catalog.ᜁ(Pdf3DRendermode.b("", 16), new PdfReferenceHolder(pnq));
				Catalog.ᜀ(pnq);
			}
		}


        /// <summary>
        /// Validates the signature with the specified name.
        /// </summary>
        /// <returns>The signature is valid.</returns>
        internal override bool VerifySignature(string signName)
        {
            PdfFormWidget form;
            bool isVerified = false;

            // Null and empty names are both rejected with ArgumentException before the form is
            // read.
            if (signName == null)
                throw new ArgumentException(Pdf3DRendermode.b("", 6));
            if (signName == "")
                throw new ArgumentException(Pdf3DRendermode.b("", 6));

            // Reading Form may trigger the lazy form loading, including the one-time page scan. A
            // form that exists but has no fields throws ApplicationException.
            form = (PdfFormWidget)this.Form;

            if (form != null)
            {
                if (form.FieldsWidget == null)
                    throw new ApplicationException(Pdf3DRendermode.b("", 6));

                if (form.FieldsWidget.Count == 0)
                    throw new ApplicationException(Pdf3DRendermode.b("", 6));
            }

            PdfSignatureFieldWidget field = FindSignatureField(form, signName);

            // An unknown name throws rather than returning false.
            if (field == null)
                throw new ApplicationException(string.Format(Pdf3DRendermode.b("", 6), signName));

            IPdfDictionary dict = field.Dictionary;
            try
            {
                IPdfDictionary signature;
                // The signature value may be a direct dictionary or an indirect reference to one;
                // any other value leaves signature null and the method returns false.
                if (dict.ᜈ(Pdf3DRendermode.b("", 6)) is PdfReferenceHolder)
                    signature = (dict.ᜈ(Pdf3DRendermode.b("", 6)) as PdfReferenceHolder).ᜅ() as IPdfDictionary;
                else
                    signature = dict.ᜈ(Pdf3DRendermode.b("", 6)) as IPdfDictionary;

                if (signature == null)
                    return false;

                PdfArray arr = signature.ᜈ(Pdf3DRendermode.b("", 6)) as PdfArray;
                // The ranges listed in the array are read from pno and concatenated, then checked
                // by the SignatureValidator built from the signature dictionary.
                byte[] documentBytes = this.ReadSignedBytes(arr);
                isVerified = SignatureValidator.ᜀ(signature).ᜀ(documentBytes);
                if (isVerified)
                {
                    // A valid signature still fails unless its last range ends exactly at the end
                    // of pno. For ranges 0 100 200 300, coveredLength is 500, so a 520-byte
                    // document returns false, as does any document with bytes added after signing.
                    // With fewer than two entries coveredLength stays 0.
                    int coveredLength = 0;
                    if (arr.ᜊ() >= 2)
                    {
                        int offset = (arr.ᜂ(arr.ᜊ() - 2) as PdfNumber).ᜀ();
                        int length = (arr.ᜂ(arr.ᜊ() - 1) as PdfNumber).ᜀ();
                        coveredLength = offset + length;
                    }
                    if (pno.Length != coveredLength)
                        isVerified = false;
                }
            }
            catch (Exception)
            {
                // Every exception in the block, including range errors from ReadSignedBytes and
                // failures in the validator, becomes an ArgumentException naming signName, so a
                // malformed signature throws instead of returning false.
                throw new ArgumentException(string.Format(Pdf3DRendermode.b("", 6), signName));
            }
            return isVerified;
        }
        /// <summary>
        /// Checks whether the signature with the specified name is invalid.
        /// </summary>
        internal bool IsSignatureInvalid(string signName)
        {
            // Exceptions from VerifySignature pass through unchanged; only its boolean result is
            // inverted.
            return !VerifySignature(signName);
        }
        private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signName)
        {
            PdfSignatureFieldWidget field = null;
            // Fields are scanned in collection order, and only signature fields count. A field
            // matches first by Signature.SignatureName, then by a byte-string entry of its
            // dictionary. The first match is returned, and null means none matched.
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                IPdfDictionary fieldDict = field.Dictionary;
                if (field.Signature != null)
                {
                    if (field.Signature.SignatureName == signName)
                        return field;
                }
                if (fieldDict == null)
                    continue;
                // Fields without that entry are skipped; otherwise its byte-string value is
                // compared with signName.
                if (fieldDict.ᜈ(Pdf3DRendermode.b("", 0)) == null)
                    continue;
                if ((fieldDict.ᜈ(Pdf3DRendermode.b("", 0)) as PdfByteString).ᜆ() == signName)
                    return field;
            }
            return null;
        }
        internal bool HasSignatures()
        {
            PdfFormWidget form;
            form = (PdfFormWidget)(this.Form);
            // As in VerifySignature, a form that exists but has no fields throws
            // ApplicationException instead of returning false.
            if (form != null)
            {
                if (form.FieldsWidget == null)
                    throw new ApplicationException(Pdf3DRendermode.b("", 18));

                if (form.FieldsWidget.Count == 0)
                    throw new ApplicationException(Pdf3DRendermode.b("", 18));
            }

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                IPdfDictionary dict = field.Dictionary;
                // A signature field qualifies when an element dictionary of a particular array
                // entry holds a byte-string value equal to a fixed string; the first such element
                // returns true.
                if (dict.ᜆ(Pdf3DRendermode.b("", 18)))
                {
                    PdfArray arr = PdfCrossTable.ᜂ(dict.ᜈ(Pdf3DRendermode.b("", 18))) as PdfArray;
                    foreach (IPdfDictionary entry in arr)
                    {
                        if (entry.ᜆ(Pdf3DRendermode.b("", 18)))
                        {
                            if ((PdfCrossTable.ᜂ(entry.ᜈ(Pdf3DRendermode.b("", 18))) as PdfByteString).ᜆ() == Pdf3DRendermode.b("", 18))
                                return true;
                        }
                    }

                }
            }

            // When no field qualifies, the answer depends only on whether a dictionary found in
            // the catalog holds a certain key. A missing or non-dictionary entry gives false.
            IPdfDictionary catalogEntry = PdfCrossTable.ᜂ(Catalog.ᜈ(Pdf3DRendermode.b("", 18))) as IPdfDictionary;
            if (catalogEntry == null)
                return false;
            if (!catalogEntry.ᜆ(Pdf3DRendermode.b("", 18)))
                return false;
            return true;
        }
        /// <summary>
        /// Removes the signatures from the list.
        /// </summary>
        internal void RemoveSignatures()
        {
            PdfFormWidget form = (PdfFormWidget)(this.Form);
            if (form != null)
            {
                // The same validation as HasSignatures applies: a form without fields throws
                // ApplicationException.
                if ((form.FieldsWidget == null) || (form.FieldsWidget.Count == 0))
                    throw new ApplicationException(Pdf3DRendermode.b("", 17));
            }

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                IPdfDictionary dict = field.Dictionary;
                // A signature field is removed from FieldsWidget when its array holds an element
                // passing the same test that HasSignatures uses.
                if (dict.ᜆ(Pdf3DRendermode.b("", 17)))
                {
                    PdfArray arr = PdfCrossTable.ᜂ(dict.ᜈ(Pdf3DRendermode.b("", 17))) as PdfArray;
                    foreach (IPdfDictionary valueDict in arr)
                    {
                        if (valueDict.ᜆ(Pdf3DRendermode.b("", 17)))
                        {
                            if ((PdfCrossTable.ᜂ(valueDict.ᜈ(Pdf3DRendermode.b("", 17))) as PdfByteString).ᜆ() == Pdf3DRendermode.b("", 17))
                            {
                                form.FieldsWidget.Remove(field);
                            }
                        }
                    }
                }
            }

            // Afterwards a certain key is removed from a dictionary found in the catalog, if that
            // key is present.
            IPdfDictionary catalogEntry = PdfCrossTable.ᜂ(Catalog.ᜈ(Pdf3DRendermode.b("", 17))) as IPdfDictionary;
            if (catalogEntry.ᜆ(Pdf3DRendermode.b("", 17)))
                catalogEntry.ᜇ(Pdf3DRendermode.b("", 17));
        }

        internal byte[] GetSignatureBytes(string signName)
        {
            // Returns null when no signature of that name exists.
            IPdfDictionary signatureDictionary = GetSignatureDictionary(signName);
            if (signatureDictionary == null)
                return null;
            try
            {
                // A missing or non-byte-string entry makes the conversion fail, which is reported
                // as an ArgumentException naming signName.
                return (signatureDictionary.ᜈ(Pdf3DRendermode.b("", 13)) as PdfByteString).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format(Pdf3DRendermode.b("", 13), signName));
            }
        }
        internal IPdfDictionary GetSignatureDictionary(string signName)
        {
            PdfFormWidget form;
            PdfSignatureFieldWidget field = null;
            IPdfDictionary dict = null;
            // Validation matches VerifySignature: null or empty names throw ArgumentException, and
            // a form without fields throws ApplicationException.
            if (signName == null)
                throw new ArgumentException(Pdf3DRendermode.b("", 18));
            if (signName == "")
                throw new ArgumentException(Pdf3DRendermode.b("", 18));

            form = (PdfFormWidget)this.Form;

            if (form != null)
            {
                if (form.FieldsWidget == null)
                    throw new ApplicationException(Pdf3DRendermode.b("", 18));
                if (form.FieldsWidget.Count == 0)
                    throw new ApplicationException(Pdf3DRendermode.b("", 18));
            }

            // Unlike FindSignatureField, matching here uses only the byte-string entry of the
            // field dictionary, never Signature.SignatureName.
            int count = 0;
            while (count < form.FieldsWidget.Count)
            {
                field = form.FieldsWidget[count] as PdfSignatureFieldWidget;
                count++;
                if (field == null)
                    continue;

                dict = field.Dictionary;
                if (dict == null)
                    continue;

                if (dict.ᜈ(Pdf3DRendermode.b("", 18)) == null)
                    continue;

                if ((dict.ᜈ(Pdf3DRendermode.b("", 18)) as PdfByteString).ᜆ() != signName)
                    continue;

                // The first matching field returns its signature value, dereferenced when it is an
                // indirect reference, or null when that value is not a dictionary.
                if (dict.ᜈ(Pdf3DRendermode.b("", 18)) is PdfReferenceHolder)
                    return (dict.ᜈ(Pdf3DRendermode.b("", 18)) as PdfReferenceHolder).ᜅ() as IPdfDictionary;

                return dict.ᜈ(Pdf3DRendermode.b("", 18)) as IPdfDictionary;
            }

            return null;
        }
        private byte[] ReadSignedBytes(PdfArray byteRange)
        {
            byte[] data = null;
            int length = 0;
            long total = 0L;

            // In the first pass the array is read as (start, size) pairs, and an odd trailing
            // element is ignored because the count is halved. Each range must lie inside pno, and
            // the running sum of sizes may not exceed pno's length, which keeps the int cast below
            // in range.
            for (int i = 0; i < byteRange.ᜊ() / 2; i++)
            {
                int start = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
                int size = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
                if (start < 0 || size < 0 || (long)start + size > pno.Length)
                    throw new ArgumentOutOfRangeException("byteRange");
                total += size;
                if (total > pno.Length)
                    throw new ArgumentOutOfRangeException("byteRange");
            }

            // The second pass copies each range into data. For ranges 0 100 200 300, the first 100
            // bytes fill data[0..99] and the 300 bytes from position 200 fill data[100..399], 400
            // bytes in all.
            data = new byte[(int)total];
            length = 0;
            for (int i = 0; i < byteRange.ᜊ() / 2; i++)
            {
               this.ReadBytes(data, (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ(), length, (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ());
                length = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
            }
            return data;
        }
        private int ReadBytes(byte[] buffer, int position, int offset, int count)
        {
            // pno's position is saved and restored around the read, so signature checks leave it
            // where other readers expect it. The return value is the number of bytes actually
            // read.
            long originalPos = pno.Position;
            pno.Seek(position, SeekOrigin.Begin);
            int i = pno.Read(buffer, offset, count);
            pno.Seek(originalPos, SeekOrigin.Begin);
            return i;
        }
		/// <summary>
        /// Creates an empty attachments collection for the document.
        /// </summary>
		public PdfAttachmentCollection CreateAttachments()
        {
            // Replaces pny with an empty collection and registers it through the catalog, so later
            // reads of Attachments return this object.
            pny = new PdfAttachmentCollection();
            Catalog.ᜇ();
            Catalog.ᜁ().ᜀ(pny);
            return pny;
        }
        /// <summary>
        /// Returns Bookmarks collection.
        /// </summary>
        /// <returns>Returns Bookmarks collection.</returns>
        public PdfBookmarkCollection CreateBookmarks()
        {
            // The new collection is stored in the catalog behind a reference holder and cached in
            // pns, and the Bookmarks getter then returns it.
            pns = new PdfBookmarkCollection();
            Catalog.ᜁ(Pdf3DRendermode.b("", 19), new PdfReferenceHolder(pns));
            return pns;
        }
        /// <summary>
        /// Saves the PDF document to the specified stream.
        /// </summary>
        /// <param name="outputStream">The stream to which the document is to be saved.</param>
        public override void Save(Stream outputStream)
        {
			using (PdfWriter writer = new PdfWriter(outputStream))
            {
				// ᜨ() runs before either save path is chosen.
				ᜨ();
				// Incremental saving needs four things: the encryption state unchanged since
				// loading (Security.Enabled equal to pnp), either no encryption or Encryptor.gja()
				// false, IncrementalUpdate on, and the version reread by ReadVersion(false) still
				// equal to FileStructure.Version. Passing false keeps that reread from changing
				// IncrementalUpdate.
				if (Security.Enabled == pnp && (!pnp || !Security.Encryptor.gja())
                    && this.FileStructure.IncrementalUpdate && this.ReadVersion(false) == this.FileStructure.Version)
				{
					// The original bytes are written first, so the objects written by
					// WriteDocument follow them.
					this.WriteOriginalBytes(writer);
					// pog is raised only on the incremental path, before WriteDocument runs.
					pog = true;
					this.WriteDocument(writer);
				}
				else
				{
					// For a full rewrite, the current cross table is kept aside, and a fresh one
					// built from its ᜉ() and ᜇ() values is installed for the write.
					PdfCrossTable crossTable = this.CrossTable;
					base.ᜀ(new PdfCrossTable(crossTable.ᜉ(), crossTable.ᜇ()));
					this.CrossTable.ᜂ(this);
					// Entries of the old table's ᜋ() dictionary whose key, lowercased, equals one
					// fixed string are copied into the new table so they are written again.
					if (crossTable.ᜋ() != null)
					{
						foreach (KeyValuePair<PdfName, IPdfPrimitive> keyValuePair in crossTable.ᜋ().ioo())
						{
							if (keyValuePair.Key != null)
							{
								if (keyValuePair.Key.ᜅ().ToLower() == Pdf3DRendermode.b("", 12))
								{
									this.CrossTable.ᜋ().ioo().Add(keyValuePair.Key, keyValuePair.Value);
								}
							}
						}
					}
					try
					{
						this.WriteDocument(writer);
					}
					finally
					{
						// Restoring the old cross table in finally keeps the loaded document
						// usable for later edits or saves even if writing throws.
						base.ᜀ(crossTable);
					}
				}
			}
		}

        /// <summary>
        /// Initializes the form fields.
        /// </summary>
        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
        {
		    int i;
		    int count;
            // A form is created only when there are fields to add and no form exists, so an empty
            // list never reads Form.
            if (fields.Count > 0)
            {
                if (Form == null)
                    this.EnsureFormWidget();
            }
            i = 0;
            count = fields.Count;
            // Each field is passed to Form.Fields.ᜀ with the page, in list order.
            while (true)
            {
                if (i >= count)
                {
                    break;
                }
                PdfField value = fields[i];
                Form.Fields.ᜀ(value, page);
                i++;
            }
        }
        internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> list)
        {
            // Delegates to the page collection's ᜀ with the same arguments.
            return Pages.ᜀ(document, page, list);
        }


        /// <summary>
        /// Gets the document information.
        /// </summary>
        /// <value>The document information.</value>
        public override PdfDocumentInformation DocumentInformation
        {
            get
            {
                return base.DocumentInformation;
            }
        }
        internal override PdfForm GetForm()
        {
            // If Form yields nothing of type PdfFormWidget, EnsureFormWidget creates a form when
            // pnq is still null, and Form is read again for the result.
            PdfFormWidget value = Form as PdfFormWidget;
            if (value == null)
            {
                EnsureFormWidget();
            }
            return Form;
        }


        public override void Dispose()
        {
            // ReleaseResources does the work once; suppressing finalization stops the finalizer
            // from calling it again.
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The explicit interface call goes through the base type's Dispose, which this class
        /// overrides, so both paths do the same work.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((PdfDocumentBase)this).Dispose();
        }
        /// <summary>
        /// Releases the unmanaged resources and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// Specify to true to release all resources. False to release unmanaged resources.
        /// </param>
        private void ReleaseResources(bool disposing)
        {
            // pnu makes the release run once; later calls from Dispose, Close or the finalizer do
            // nothing.
            if (pnu == false)
            {
                pnu = true;
                if (disposing)
                {
                    // Page renderers are disposed only on explicit disposal, one for each page
                    // that has a renderer.
                    if (Pages.Count > 0)
                    {
                        int i = 0;
                        PdfPageBase pge = null;
                        PdfPageRenderer renderer = null;

                        while (i < Pages.Count)
                        {
                            pge = Pages[i];
                            renderer = pge.RenderPage;
                            if (renderer != null)
                                renderer.Dispose();
                            i++;
                        }
                    }
                }

                // pno is closed only when a constructor set pnt; pnw is closed whenever it exists.
                if (pnt)
                {
                    if (pno != null)
                    {
                        pno.Close();
                        pno.Dispose();
                    }
                }
                if (pnw != null)
                {
                    pnw.Close();
                    pnw = null;
                }
                // References to the loaded stream, form, pages and bookmarks are dropped after the
                // streams are closed.
                pno = null;
                pnq = null;
                MPages = null;
                pns = null;
            }
        }
        public override void Close(bool dispose)
        {
            // m_sections is dropped first. The document is then disposed after the base close,
            // whatever value dispose has.
            m_sections = null;
            base.Close(dispose);
            Dispose();
        }

        public override object Clone()
        {
            // MemberwiseClone is shallow: the clone shares pno, pnw, the cross table and every
            // cached collection, so disposing either copy closes streams the other still
            // references.
            return base.MemberwiseClone();
        }
        /// <summary>
        /// Saves custom page numbering
        /// </summary>
        internal void BuildPageLabels()
        {
            // The catalog's label dictionary is created and stored if missing.
            IPdfDictionary pageLabelDict = Catalog.ᜈ(Pdf3DRendermode.b("", 2)) as IPdfDictionary;

            if (pageLabelDict == null)
            {
                pageLabelDict = new IPdfDictionary();
                Catalog.ᜀ(Pdf3DRendermode.b("", 2), pageLabelDict);
            }
            // A new array replaces any earlier one under the same key, so the labels are rebuilt
            // from pob on every save rather than added to.
            PdfArray numbersArray = new PdfArray();
            pageLabelDict.ᜀ(Pdf3DRendermode.b("", 2), numbersArray);
            IPdfPrimitive pagesReference = Catalog.ᜈ(Pdf3DRendermode.b("", 2));
            // The page tree root is resolved from the catalog, and its kids array sets how many
            // label ranges are written.
            IPdfDictionary pagesDict = CrossTable.ᜄ(pagesReference) as IPdfDictionary;
            PdfArray kids = pagesDict.ᜈ(Pdf3DRendermode.b("", 2)) as PdfArray;
            int prefix = 0;
            int index = 0;
            PdfPageNumber num = null;

            // Each kid of the page tree root adds one pair: the running page index where the kid
            // starts, then the primitive of the PdfPageNumber at the same index in pob. For kids
            // holding 3 and 2 entries the array becomes 0, label, 3, label.
            while (index < kids.ᜊ())
            {
                num = pob[index];
                // A null slot in pob gets a default PdfPageNumber, so every kid still receives a
                // label.
                if (num == null)
                    num = new PdfPageNumber();

                numbersArray.ᜃ(new PdfNumber(prefix));
                PdfReferenceHolder kid = kids.ᜂ(index) as PdfReferenceHolder;
                IPdfDictionary kidDict = CrossTable.ᜄ(kid) as IPdfDictionary;
                PdfArray kidPages = kidDict.ᜈ(Pdf3DRendermode.b("", 2)) as PdfArray;
                prefix = prefix + kidPages.ᜊ();
                numbersArray.ᜃ(((IPdfWrapper)num).ᜀ());
                index++;
            }
        }
        internal override bool IsEncrypted
        {
            // pnp is set once in Load from the result of Security.ᜀ.
            get { return pnp; }
        }
        private void Load(Stream stream)
        {
            // The stream must be readable and seekable; the trimmed MemoryStream passed by the
            // constructors is both.
            if (stream.CanRead == false)
                throw new ArgumentException(Pdf3DRendermode.b("", 19), Pdf3DRendermode.b("", 19));
            if (stream.CanSeek == false)
                throw new ArgumentException(Pdf3DRendermode.b("", 19), Pdf3DRendermode.b("", 19));

            // pno keeps this stream for the document's lifetime: saves, version checks and
            // signature checks all read it.
            pno = stream;
            PdfTrailer trailer = new PdfTrailer();
            base.ᜀ(trailer);
            m_sections = new PdfSectionCollection(this);
            PdfCrossTable crossTable = new PdfCrossTable(stream, this);
            // When the ᜍ flag of the cross table's ᜌ() object is false, the xref entries are read
            // separately with PdfXrefReader and handed back before the table is installed.
            if (!crossTable.ᜌ().ᜍ)
            {
                PdfXrefReader xrefReader = new PdfXrefReader(stream, crossTable.ᜌ());
                Dictionary<long, XrefEntry> entries = xrefReader.ᜀ();
                crossTable.ᜌ().ᜀ(entries, crossTable);
            }
            base.ᜀ(crossTable);
            // Security.ᜀ runs after the cross table is installed and receives pnn by reference;
            // pnp stores its result. The catalog is loaded before LoadVersion, which reads a
            // version entry from it.
            pnp = Security.ᜀ(ref pnn);
            base.ᜀ(this.LoadCatalog());
            this.LoadVersion();
            this.LoadMarkInfo();
        }

        private void LoadMarkInfo()
        {
            // An entry of the cross table's ᜊ() dictionary is read; when it is a dictionary
            // holding the key, its boolean value sets FileStructure.TaggedPdf, and otherwise
            // TaggedPdf is left unchanged.
            IPdfDictionary obj = this.CrossTable.ᜊ().ᜈ(Pdf3DRendermode.b("", 14)) as IPdfDictionary;
            if (obj != null)
            {
                if (obj.ᜆ(Pdf3DRendermode.b("", 14)))
                {
                    PdfBoolean marked = obj.ᜈ(Pdf3DRendermode.b("", 14)) as PdfBoolean;
                    FileStructure.TaggedPdf = marked.ᜃ();
                }
            }
        }
        /// <summary>
        /// Reads the version of the document from its header and catalog.
        /// </summary>
        private void LoadVersion()
        {
            // FileStructure.LoadFile is true only while Version is assigned from
            // ReadVersion(true), which may also turn IncrementalUpdate off.
            FileStructure.LoadFile = true;
            FileStructure.Version = this.ReadVersion(true);
            FileStructure.LoadFile = false;
        }
        private PdfVersion ReadVersion(bool loading)
        {
            // Version1_5 is the result whenever the header cannot be read or the version string is
            // unknown.
            PdfVersion version = PdfVersion.Version1_5;
            PdfReader objSourceStream = new PdfReader(this.pno);
            // Reading starts at position 0 of pno. The first token must begin with a fixed prefix,
            // and the token after it is taken as the header version.
            objSourceStream.ᜁ(0L);
            string headerVersion = objSourceStream.ᜂ();
            string catalogVersion = string.Empty;
            if (this.Catalog != null && Catalog.ᜆ(Pdf3DRendermode.b("", 11)))
            {
                IPdfPrimitive objCatVersion = Catalog.ᜈ(Pdf3DRendermode.b("", 11));
                if (objCatVersion is PdfReferenceHolder)
                {
                    objCatVersion = (objCatVersion as PdfReferenceHolder).ᜅ();
                }
                // The catalog's version name, with a fixed prefix added, becomes a string that can
                // be compared with the header token.
                catalogVersion = Pdf3DRendermode.b("", 11) + (objCatVersion as PdfName).ᜅ();
            }

            if (!headerVersion.StartsWith(Pdf3DRendermode.b("", 11)))
                return version;

            headerVersion = objSourceStream.ᜂ();
            if (headerVersion == null)
                return version;

            if (catalogVersion != string.Empty)
            {
                // When string.Compare ranks the header below the catalog string, the catalog value
                // is used, so a catalog version newer than the header wins.
                int result = string.Compare(headerVersion, catalogVersion);
                if (result < 0)
                    headerVersion = catalogVersion;
            }

            // The lookup table is built once and kept in the static PdfVersionLookup.vid. It maps
            // each accepted version string to an index from 0 to 7, which the switch turns into a
            // PdfVersion.
            if (PdfVersionLookup.vid == null)
            {
                Dictionary<string, int> versions = new Dictionary<string, int>(8);
                versions.Add(Pdf3DRendermode.b("", 11), 0);
                versions.Add(Pdf3DRendermode.b("", 11), 1);
                versions.Add(Pdf3DRendermode.b("", 11), 2);
                versions.Add(Pdf3DRendermode.b("", 11), 3);
                versions.Add(Pdf3DRendermode.b("", 11), 4);
                versions.Add(Pdf3DRendermode.b("", 11), 5);
                versions.Add(Pdf3DRendermode.b("", 11), 6);
                versions.Add(Pdf3DRendermode.b("", 11), 7);
                PdfVersionLookup.vid = versions;
            }

            int index;
            // A string missing from the table returns the Version1_5 default.
            if (!PdfVersionLookup.vid.TryGetValue(headerVersion, out index))
                return version;

            switch (index)
            {
                case 0:
                    version = PdfVersion.Version1_0;
                    break;
                case 1:
                    version = PdfVersion.Version1_1;
                    break;
                // Only index 2 (Version1_2) changes state: while loading it turns
                // IncrementalUpdate off, so every later Save of such a file takes the full-rewrite
                // path.
                case 2:
                    version = PdfVersion.Version1_2;
                    if (loading)
                        FileStructure.IncrementalUpdate = false;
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
        private PdfCatalog LoadCatalog()
        {
            // The catalog is built from the cross table's ᜊ() dictionary and registered with
            // PdfObjects.ᜀ before DetectModifications inspects it.
            PdfCatalog catalog = new PdfCatalog(this, this.CrossTable.ᜊ());
            PdfObjects.ᜀ(this.CrossTable.ᜊ(), catalog);
            IPdfDictionary catalogDict = catalog;
            if (catalogDict != null)
            {
                this.DetectModifications(catalogDict);
            }
            return catalog;
        }

        private void DetectModifications(IPdfDictionary catalog)
        {
            // IsDirty becomes true when a catalog entry, stored directly or as a reference to a
            // dictionary, holds one of the keys tested.
            if (catalog.ᜆ(Pdf3DRendermode.b("", 1)))
            {
                if (catalog.ᜈ(Pdf3DRendermode.b("", 1)) is PdfReferenceHolder)
                {
                    PdfReferenceHolder holder = catalog.ᜈ(Pdf3DRendermode.b("", 1)) as PdfReferenceHolder;
                    IPdfDictionary entry = holder.ᜅ() as IPdfDictionary;
                    if (entry != null && entry.ᜆ(Pdf3DRendermode.b("", 1)))
                        IsDirty = true;
                }
                else if (catalog.ᜈ(Pdf3DRendermode.b("", 1)) is IPdfDictionary)
                {
                    IPdfDictionary entry = catalog.ᜈ(Pdf3DRendermode.b("", 1)) as IPdfDictionary;
                    if (entry.ᜆ(Pdf3DRendermode.b("", 1)) || entry.ᜆ(Pdf3DRendermode.b("", 1)))
                        IsDirty = true;
                }
            }

            // The second check runs only when the first left IsDirty false.
            if (IsDirty)
                return;
            if (!catalog.ᜆ(Pdf3DRendermode.b("", 1)))
                return;

            if (catalog.ᜈ(Pdf3DRendermode.b("", 1)) is PdfReferenceHolder)
            {
                PdfReferenceHolder holder = catalog.ᜈ(Pdf3DRendermode.b("", 1)) as PdfReferenceHolder;
                IPdfDictionary entry = holder.ᜅ() as IPdfDictionary;
                if (entry != null && (entry.ᜆ(Pdf3DRendermode.b("", 1)) || entry.ᜆ(Pdf3DRendermode.b("", 1))))
                    IsDirty = true;
            }
            else if (catalog.ᜈ(Pdf3DRendermode.b("", 1)) is IPdfDictionary)
            {
                IPdfDictionary entry = catalog.ᜈ(Pdf3DRendermode.b("", 1)) as IPdfDictionary;
                if (entry.ᜆ(Pdf3DRendermode.b("", 1)) || entry.ᜆ(Pdf3DRendermode.b("", 1)))
                    IsDirty = true;
            }
        }
        internal IPdfDictionary GetPageTreeRoot()
        {
            PdfCatalog catalog = Catalog;
            // The dictionary is resolved from a catalog entry. When it yields an empty array for a
            // certain key and the catalog holds a certain key, root is resolved from the catalog
            // again. The Form getter treats the result as the form dictionary, with null meaning
            // none.
            IPdfDictionary root = PdfCrossTable.ᜂ(catalog.ᜈ(Pdf3DRendermode.b("", 7))) as IPdfDictionary;
            PdfArray fields = new PdfArray();
            if (root != null && root.ᜆ(Pdf3DRendermode.b("", 7)))
                fields = root.ᜈ(Pdf3DRendermode.b("", 7)) as PdfArray;

            if (catalog.ᜆ(Pdf3DRendermode.b("", 7)) && fields.ᜊ() == 0)
                root = PdfCrossTable.ᜂ(catalog.ᜈ(Pdf3DRendermode.b("", 7))) as IPdfDictionary;

            return root;
        }
        private IPdfDictionary GetNamesDictionary()
        {
            PdfCatalog catalog = Catalog;
            // Null when the catalog entry is missing or does not resolve to a dictionary;
            // Attachments then creates an empty collection.
            IPdfDictionary names = PdfCrossTable.ᜂ(catalog.ᜈ(Pdf3DRendermode.b("", 16))) as IPdfDictionary;
            return names;
        }
        private void WriteDocument(PdfWriter writer)
        {
            // The document goes to the writer first. Page labels are rebuilt only when
            // PageNumbering was assigned. Then the cross table writes through the writer, and a
            // PdfSaveState for this writer is stored in the base.
            writer.ᜀ(this);
            if (poc)
                BuildPageLabels();

            CrossTable.ᜅ(writer);
            PdfSaveState state = new PdfSaveState(writer);
            base.ᜀ(state);
        }
        private void WriteOriginalBytes(PdfWriter writer)
        {
            // All of pno is copied from position 0 into the writer, so an incremental save keeps
            // the original bytes unchanged ahead of what WriteDocument then writes.
            long length = pno.Length;
            byte[] data = new byte[length];
            pno.Position = 0L;
            pno.Read(data, 0, (int)length);
            writer.ᜀ(data);
        }
        private Stream TrimTrailingZeros(Stream stream)
        {
            byte[] data = null;
            int end = 0;

            // The whole input is read into memory from position 0, which needs a stream whose
            // Length is known.
            data = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(data, 0, data.Length);
            end = data.Length - 1;
            // Trailing zeros are dropped: a 10-byte input whose last 3 bytes are zero gives a
            // 7-byte copy.
            while (data[end] == 0)
            {
                end--;
            }

            byte[] result = new byte[end + 1];
            Array.Copy(data, result, end + 1);
            data = null;
            // The copy is a new MemoryStream owned by the document and left positioned at its end
            // after the write.
            MemoryStream trimmed = new MemoryStream();
            trimmed.Write(result, 0, result.Length);
            result = null;
            return trimmed;
        }
    }
