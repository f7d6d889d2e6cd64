/*
 * Loads an existing PDF from a path, byte array or stream into a document object and writes it
 * back out, either as a full rewrite through a fresh cross table or by appending new objects after
 * the copied original bytes. Loading runs in a fixed order: most constructors first copy the input
 * into memory with trailing zero bytes removed, then the cross table is built, encryption is
 * checked against the password, and the catalog, document information, header version and mark
 * info are read. Forms, bookmarks, attachments and document information are built on first request
 * and cached in fields that the rest of the class shares. The signature helpers find a signature
 * field by name in the form widget, read the signed byte ranges back from the held source stream
 * and pass them to a verifier. Disposal releases page renderers and closes the held stream when
 * the close flag set by the constructors is on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

namespace LanvoDex
{
    internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
    {
        /// <summary>
        /// Built on the first ReadVersion call and then shared by every instance; maps a header
        /// line to an index from 0 to 7, which the switch in ReadVersion turns into a PdfVersion.
        /// </summary>
        private static Dictionary<string, int> s_versionMap;

        /// <summary>
        /// Reports the flag that InspectCatalog raises. Once the flag is set, the second half of
        /// InspectCatalog returns early.
        /// </summary>
        internal bool IsDirty()
        {
            return m_isDirty;
        }

        internal void SetDirty(bool value)
        {
            m_isDirty = value;
        }

        public override PdfPageNumber GetPageNumber()
        {
            return m_pageNumber;
        }

        /// <summary>
        /// The collection is created on the first call. Setting m_hasPageNumbers makes
        /// WriteDocument call BuildPageTree, so after any call here the number array is rebuilt on
        /// every save, and BuildPageTree can rely on m_pageNumbers not being null.
        /// </summary>
        public override void AddPageNumber(PdfPageNumber value)
        {
            if (m_pageNumbers == null)
            {
                m_pageNumbers = new PdfPageNumberCollection();
            }

            m_hasPageNumbers = true;
            m_pageNumbers.Add(value);
        }

        internal string GetTitle() => m_title;

        internal void SetTitle(string value)
        {
            m_title = value;
        }

        /// <summary>
        /// Returns the cached collection when there is one. Otherwise it wraps the dictionary from
        /// GetAttachmentsDictionary and registers it with the catalog. When the catalog has no such
        /// dictionary, CreateAttachments makes an empty collection and assigns m_attachments
        /// itself. In both cases later calls get the same cached object.
        /// </summary>
        public override PdfAttachmentCollection GetAttachments()
        {
            if (m_attachments != null) return m_attachments;
            PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
            if (attachmentsDictionary == null)
            {
                CreateAttachments();
            }
            else
            {
                m_attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                if (m_attachments != null)
                {
                    Catalog.SetAttachments(m_attachments);
                }
            }

            return m_attachments;
        }

        /// <summary>
        /// Only GrayScale and CMYK are returned as stored; any other stored value reads back as
        /// RGB.
        /// </summary>
        public override PdfColorSpace GetColorSpace()
        {
            if (m_colorSpace == PdfColorSpace.GrayScale
                || m_colorSpace == PdfColorSpace.CMYK)
            {
                return m_colorSpace;
            }
            else
            {
                return PdfColorSpace.RGB;
            }
        }

        /// <summary>
        /// Collapses the value the same way GetColorSpace does. Any member other than GrayScale or
        /// CMYK is stored as RGB, so a setter followed by a getter with such a value gives RGB.
        /// </summary>
        public override void SetColorSpace(PdfColorSpace value)
        {
            if (value == PdfColorSpace.GrayScale
                || value == PdfColorSpace.CMYK)
            {
                m_colorSpace = value;
            }
            else
            {
                m_colorSpace = PdfColorSpace.RGB;
            }
        }

        /// <summary>
        /// Read by LoadForm to decide whether an empty form is created when the catalog holds no
        /// form dictionary.
        /// </summary>
        public bool IsLinearized() => m_isLinearized;

        public void SetLinearized(bool value)
        {
            m_isLinearized = value;
        }

        /// <summary>
        /// Builds the form once and caches it in m_form. When GetAcroFormDictionary finds a
        /// dictionary, the widget wraps it and is set on the catalog. Unless pages load lazily,
        /// every page that is a PdfPageWidget then reloads its annotations, so they are built after
        /// the form exists. With no dictionary, only a linearized document gets a new empty form
        /// stored in the catalog; otherwise m_form stays null and null is returned.
        /// </summary>
        public override PdfForm LoadForm()
        {
            if (m_form == null)
            {
                PdfDictionary formDictionary = GetAcroFormDictionary();
                if (formDictionary != null)
                {
                    m_form = new PdfFormWidget(formDictionary, CrossTable);
                    if (m_form != null)
                    {
                        Catalog.SetForm(m_form);
                        if (!PdfPageBase.IsLazyLoading)
                        {
                            // The document is reached through the form's cross table rather than
                            // through this, and the page count is read again on each pass.
                            for (var i = 0; i < (m_form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
                            {
                                if ((m_form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] is PdfPageWidget)
                                {
                                    ((m_form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as PdfPageWidget).ReloadAnnotations();
                                }
                            }
                        }
                    }
                }
                else if (IsLinearized())
                {
                    // Takes the same steps as CreateFormWidget: an indirect reference to the new
                    // widget goes into the catalog before the widget is set as the catalog's form.
                    m_form = new PdfFormWidget(CrossTable);
                    Catalog.SetValue(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 9), new PdfReferenceObject(m_form));
                    Catalog.SetForm(m_form);
                }
            }

            return m_form;
        }

        /// <summary>
        /// When the catalog holds the entry tested here and nothing is cached, the dereferenced
        /// dictionary is wrapped in a collection and loaded. Otherwise the cached collection is
        /// returned, or, if there is none, CreateBookmarks makes an empty one and writes it into
        /// the catalog with the same key arguments. After the first call the cache is returned each
        /// time.
        /// </summary>
        public override PdfBookmarkCollection GetBookmarks()
        {
            if (Catalog.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 19)) && m_bookmarks == null)
            {
                PdfDictionary outlines = PdfCrossTable.Dereference(Catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 19))) as PdfDictionary;
                m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                m_bookmarks.Load();
            }
            else
            {
                if (m_bookmarks == null)
                {
                    m_bookmarks = CreateBookmarks();
                }
            }

            return m_bookmarks;
        }

        /// <summary>
        /// Any value other than None stops the detection in GetConformanceLevel, which then returns
        /// it unchanged.
        /// </summary>
        public override void SetConformanceLevel(PdfConformanceLevel value)
        {
            m_conformance = value;
        }

        /// <summary>
        /// An explicitly set level wins. Otherwise detection runs in two stages. First, each
        /// dictionary in an array from the catalog is checked by its subtype name: one value gives
        /// Pdf_A1B, another gives Pdf_X1A2001 when a version string in the document information
        /// also matches. Second, the XMP metadata is searched for part and conformance values. The
        /// result is cached in m_conformance, so later calls return it without scanning.
        /// </summary>
        public override PdfConformanceLevel GetConformanceLevel()
        {
            if (m_conformance != PdfConformanceLevel.None)
            {
                return m_conformance;
            }

            var outputIntents = Catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2)) as PdfArray;
            if (outputIntents != null)
            {
                for (var i = 0; i < outputIntents.GetCount(); i++)
                {
                    var intent = outputIntents.GetElement(i) as PdfDictionary;
                    // Elements that are not dictionaries are skipped.
                    if (intent == null) continue;
                    var subtype = intent.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2)) as PdfName;
                    if (subtype.GetValue() == PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2))
                    {
                        // The first matching intent ends the scan; intents after it are not
                        // examined.
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subtype.GetValue() == PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2)
                        && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2)))
                    {
                        var version = DocumentInformation.Dictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2)) as PdfString;
                        if (version.GetValue() == PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2))
                        {
                            m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // If the array exists but no intent matched, None is returned here without consulting
            // XMP. The XMP stage runs when the array is absent or when the first stage found
            // Pdf_A1B, and in the latter case the XMP result decides the outcome.
            if (outputIntents != null && m_conformance != PdfConformanceLevel.Pdf_A1B)
            {
                return m_conformance;
            }

            var partName = PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2);
            var conformanceName = PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2);
            XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
            var found = false;
            // Only the grandchildren of the xmpmeta element are examined. A match in either the
            // attribute form or the element form sets found, which then breaks out of both loops.
            foreach (XmlNode node in xmpMeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    // The attribute collection indexer gives null for an absent attribute, so a
                    // node without both attributes moves on to the element-form test.
                    XmlAttribute partAttribute = child.Attributes[partName];
                    XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2)
                        && conformanceAttribute.Value == PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    // Element form: the child's inner XML must contain a marker text, and its
                    // child elements with the part and conformance names must hold the expected
                    // inner text.
                    if (child.InnerXml.Contains(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2))
                        && child[partName].InnerText == PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2)
                        && child[conformanceName].InnerText == PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2))
                    {
                        m_conformance = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }

                if (found) break;
            }

            // A miss in the XMP stage stores None, replacing a Pdf_A1B carried over from the array
            // stage.
            if (!found)
            {
                m_conformance = PdfConformanceLevel.None;
            }

            return m_conformance;
        }

        /// <summary>
        /// OpenFile opens the file, and the private constructor copies and trims its bytes into
        /// memory and disposes the file stream, so the file is not held open afterwards. m_fileName
        /// lets SaveToFile write the result back to the same path.
        /// </summary>
        public PdfFileDocument(string fileName) : this(OpenFile(fileName), true)
        {
            m_closeStream = true;

            m_fileName = fileName;
        }

        /// <summary>
        /// The password overload loads the file stream directly without trimming and keeps it as
        /// m_stream, so the file handle stays open until disposal; m_closeStream makes
        /// ReleaseResources close it.
        /// </summary>
        public PdfFileDocument(string fileName, string password) : this(OpenFile(fileName), password)
        {
            m_closeStream = true;
            SetTitle(password);

            m_fileName = fileName;
        }

        /// <summary>
        /// The MemoryStream over the caller's array is only a source for the trimmed copy and is
        /// disposed once the copy is made.
        /// </summary>
        public PdfFileDocument(byte[] data) : this(CreateStream(data), true)
        {
            m_closeStream = true;
        }

        /// <summary>
        /// Here the MemoryStream over the caller's array itself becomes m_stream, with no trimmed
        /// copy, so the document reads from that array for its whole lifetime.
        /// </summary>
        public PdfFileDocument(byte[] data, string password) : this(CreateStream(data), password)
        {
            SetTitle(password);

            m_closeStream = true;
        }

        /// <summary>
        /// Works on the trimmed copy, which is why the source can be disposed before Load runs. A
        /// null stream throws ArgumentNullException before anything is read.
        /// </summary>
        private PdfFileDocument(Stream stream, bool disposeSource)
        {
            m_saveStream = new MemoryStream();
            if (stream == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 17));
            }

            Stream trimmed = TrimStream(stream);
            if (disposeSource)
            {
                stream.Dispose();
            }

            Load(trimmed);
        }

        /// <summary>
        /// The caller keeps ownership of its stream, which is read to the end but not disposed;
        /// only the trimmed in-memory copy is held. The close flag is set after Load, so it is
        /// still off if loading throws.
        /// </summary>
        public PdfFileDocument(Stream stream)
        {
            m_saveStream = new MemoryStream();
            if (stream == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 19));
            }

            Stream trimmed = TrimStream(stream);
            Load(trimmed);
            m_closeStream = true;
        }

        /// <summary>
        /// Unlike the other public constructors, this one loads the given stream directly. The
        /// stream must therefore be readable, seekable and open for as long as the document is
        /// used. m_password must be set before Load because CheckEncryption reads it.
        /// </summary>
        public PdfFileDocument(Stream stream, string password)
        {
            m_saveStream = new MemoryStream();
            if (stream == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12));
            }

            if (password == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12));
            }

            m_password = password;
            Load(stream);
        }

        /// <summary>
        /// Passes false, so page renderers are left alone and only the stream and cached references
        /// are released.
        /// </summary>
        ~PdfFileDocument()
        {
            ReleaseResources(false);
        }

        /// <summary>
        /// Throws for a null path or a file that does not exist. A read-only file is opened for
        /// reading only. Any other file is opened for read and write while others may still read
        /// it, and if that open throws IOException, for instance because another process holds the
        /// file, it falls back to a read-only open.
        /// </summary>
        private static Stream OpenFile(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2));
            }
            else if (!File.Exists(fileName))
            {
                throw new ArgumentException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2), PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2));
            }
            else
            {
                FileInfo fileInfo = new FileInfo(fileName);
                bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
                if (isReadOnly)
                {
                    return fileInfo.OpenRead();
                }
                else
                {
                    try
                    {
                        return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                    }
                    catch (IOException)
                    {
                        return fileInfo.OpenRead();
                    }
                }
            }
        }

        /// <summary>
        /// A MemoryStream built on an array uses that array as its buffer, so the bytes are not
        /// copied here.
        /// </summary>
        private static Stream CreateStream(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13));
            }
            else
            {
                return new MemoryStream(data);
            }
        }

        /// <summary>
        /// Runs Save into m_saveStream first, then requires m_stream to be writable or throws
        /// PdfException. In incremental mode the new objects are appended at the end of m_stream;
        /// otherwise the whole document is written again through Save. When a file name is known,
        /// the full content of m_stream is then copied over that file. The writer is disposed in
        /// finally.
        /// </summary>
        public void SaveToFile()
        {
            PdfWriter writer = null;
            Save(m_saveStream);

            if (!m_stream.CanWrite)
            {
                throw new PdfException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 19));
            }

            writer = new PdfWriter(m_stream);
            try
            {
                if (FileStructure.IncrementalUpdate)
                {
                    // Moving to the current length puts the appended objects and cross table after
                    // the existing bytes instead of over them.
                    writer.SetPosition(writer.GetLength());
                    WriteDocument(writer);
                }
                else
                {
                    writer.SetPosition(0L);
                    Save(m_stream);
                }

                if (!string.IsNullOrEmpty(m_fileName))
                {
                    // The whole of m_stream is read into one buffer from offset 0 and written to
                    // the file; the int cast limits this to streams below int.MaxValue bytes.
                    using (FileStream fileStream = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
                    {
                        int length = (int)m_stream.Length;
                        m_stream.Position = 0;
                        byte[] buffer = new byte[length];
                        m_stream.Read(buffer, 0, length);
                        fileStream.Write(buffer, 0, length);
                        fileStream.Flush();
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
        /// Does nothing when a form is cached. Otherwise it creates an empty widget bound to the
        /// cross table, stores an indirect reference to it in the catalog and registers it as the
        /// catalog's form.
        /// </summary>
        public void CreateFormWidget()
        {
            if (m_form == null)
            {
                m_form = new PdfFormWidget(CrossTable);
                Catalog.SetValue(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 6), new PdfReferenceObject(m_form));
                Catalog.SetForm(m_form);
            }
        }

        /// <summary>
        /// Requires a non-empty name, finds the field with FindSignatureField and resolves its
        /// signature dictionary, whether inline or by reference. The bytes named by the
        /// dictionary's byte ranges are read from m_stream. If the field after it in the form
        /// carries a different name, that field's ranges are read instead and verified with this
        /// field's signature dictionary; otherwise this field's own ranges are verified. Any
        /// exception inside the try, including bad ranges, is rethrown as ArgumentException with
        /// the name in the message.
        /// </summary>
        internal override bool VerifySignature(string signName)
        {
            const int key = 15;
            if (signName == null || signName == "") throw new ArgumentException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key));
            var form = (PdfFormWidget)Form;

            if (form != null)
            {
                // A form with no fields throws ApplicationException; a null form passes this test.
                if (form.FieldsWidget == null || form.FieldsWidget.Count == 0) { throw new ApplicationException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key)); }
            }

            PdfSignatureFieldWidget signatureField = FindSignatureField(form, signName);
            if (signatureField == null)
            {
                throw new ApplicationException(string.Format(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key), signName));
            }

            PdfDictionary fieldDictionary = signatureField.Dictionary;
            try
            {
                PdfDictionary signatureDictionary;
                // The entry may be an indirect reference or an inline dictionary, and both are
                // accepted.
                if (fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key)) is PdfReferenceObject)
                {
                    signatureDictionary = (fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key)) as PdfReferenceObject).GetObject() as PdfDictionary;
                }
                else
                {
                    signatureDictionary = fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key)) as PdfDictionary;
                }

                // A field with no signature dictionary counts as unverified and returns false
                // rather than throwing.
                if (signatureDictionary == null)
                {
                    return false;
                }

                PdfArray byteRange = signatureDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key)) as PdfArray;
                // When the lookup gives no array, one more lookup on the signature dictionary is
                // tried before the ranges are read.
                if (byteRange == null)
                {
                    byteRange = signatureDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key)) as PdfArray;
                }

                // ReadByteRanges throws ArgumentOutOfRangeException for ranges outside the stream,
                // which the catch below reports as ArgumentException.
                byte[] signedData = ReadByteRanges(byteRange);
                PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signName);
                PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;

                // The next field's range replaces this one only when its dictionary holds the name
                // string and that name differs from signName; FindNextSignatureField returning the
                // matched field itself fails this test.
                if (nextDictionary != null
                    && nextDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key)) != null
                    && (nextDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key)) as PdfString).GetValue() != signName)
                {
                    byteRange = nextDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key)) as PdfArray;
                    if (byteRange == null)
                    {
                        byteRange = nextDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key)) as PdfArray;
                    }

                    byte[] nextData = ReadByteRanges(byteRange);
                    return PdfSignatureVerifier.Create(signatureDictionary).Verify(nextData);
                }

                return PdfSignatureVerifier.Create(signatureDictionary).Verify(signedData);
            }
            catch (Exception)
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", key), signName));
            }
        }

        /// <summary>
        /// Walks the form's fields in order, skipping those that are not signature fields. For each
        /// one it checks the loaded Signature's name first and then the name string in the field
        /// dictionary, and returns the first field where either matches.
        /// </summary>
        private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signName)
        {
            PdfSignatureFieldWidget signatureField = null;

            for (var i = 0; i < form.FieldsWidget.Count; i++)
            {
                signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null) continue;

                PdfDictionary fieldDictionary = signatureField.Dictionary;
                if (signatureField.Signature != null && signatureField.Signature.SignatureName == signName)
                {
                    return signatureField;
                }

                if (fieldDictionary != null
                    && fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 17)) != null
                    && (fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 17)) as PdfString).GetValue() == signName)
                {
                    return signatureField;
                }
            }

            return signatureField;
        }

        /// <summary>
        /// Returns true when a signature field's array of dictionaries contains one whose
        /// dereferenced string equals an expected value, or when a dictionary reached from the
        /// catalog contains a given key; otherwise returns false. Fields without the array entry
        /// are skipped, and a form with no fields throws ApplicationException.
        /// </summary>
        internal bool HasSignatures()
        {
            var form = (PdfFormWidget)Form;
            if (form != null)
            {
                if (form.FieldsWidget == null || form.FieldsWidget.Count == 0) { throw new ApplicationException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12)); }
            }

            for (var i = 0; i < form.FieldsWidget.Count; i++)
            {
                var signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null) continue;

                var fieldDictionary = signatureField.Dictionary;
                if (!fieldDictionary.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12))) continue;

                PdfArray references = PdfCrossTable.Dereference(fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12))) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12))
                        && (PdfCrossTable.Dereference(reference.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12))) as PdfString).GetValue() == PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12))
                    {
                        return true;
                    }
                }
            }

            // Checked only after no field matched; a missing or non-dictionary catalog entry
            // counts as no signature.
            PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12))) as PdfDictionary;
            if (permissions == null || !permissions.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks the fields the same way HasSignatures does, but removes each matching signature
        /// field from the form's field list instead of returning. It then removes a key from the
        /// dictionary reached from the catalog when that key is present.
        /// </summary>
        internal void RemoveSignatureFields()
        {
            var form = (PdfFormWidget)Form;
            if (form != null)
            {
                if (form.FieldsWidget == null || form.FieldsWidget.Count == 0) { throw new ApplicationException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 8)); }
            }

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                var signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null) continue;

                var fieldDictionary = signatureField.Dictionary;
                if (!fieldDictionary.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 8))) continue;

                PdfArray references = PdfCrossTable.Dereference(fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 8))) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 8))
                        && (PdfCrossTable.Dereference(reference.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 8))) as PdfString).GetValue() == PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 8))
                    {
                        form.FieldsWidget.Remove(signatureField);
                    }
                }
            }

            PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 8))) as PdfDictionary;
            if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 8)))
            {
                permissions.Remove(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 8));
            }
        }

        /// <summary>
        /// Finds the field matched by name, testing the dictionary's name string first and the
        /// loaded Signature second. It returns the field at the next index, cast to a signature
        /// field, so a following field of another type gives null. When the match is the last
        /// field, the match itself is returned, and VerifySignature's name comparison then leaves
        /// its own ranges in use.
        /// </summary>
        private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signName)
        {
            PdfSignatureFieldWidget signatureField = null;
            for (var i = 0; i < form.FieldsWidget.Count; i++)
            {
                signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null) continue;

                var fieldDictionary = signatureField.Dictionary;
                bool matches = fieldDictionary != null
                    && fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1)) != null
                    && (fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1)) as PdfString).GetValue() == signName;

                if (!matches)
                {
                    if (signatureField.Signature == null || signatureField.Signature.SignatureName != signName)
                    {
                        continue;
                    }
                }

                if (i != form.FieldsWidget.Count - 1)
                {
                    return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                }

                return signatureField;
            }

            return signatureField;
        }

        /// <summary>
        /// Finds the field by its dictionary name string or its loaded Signature name and returns
        /// null when none matches. It then resolves the signature dictionary, whether inline or by
        /// reference. An explicit PDF null in the contents entry also yields null; otherwise the
        /// verifier extracts the signature bytes. Exceptions become ArgumentException naming the
        /// field.
        /// </summary>
        internal byte[] GetSignatureContents(string signName)
        {
            if (signName == null || signName == "") throw new ArgumentException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5));
            var form = (PdfFormWidget)Form;
            if (form != null)
            {
                if (form.FieldsWidget == null || form.FieldsWidget.Count == 0) { throw new ApplicationException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5)); }
            }

            PdfSignatureFieldWidget signatureField = null;
            PdfDictionary fieldDictionary = null;
            bool found = false;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null) continue;

                fieldDictionary = signatureField.Dictionary;
                if (fieldDictionary != null
                    && fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5)) != null
                    && (fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5)) as PdfString).GetValue() == signName)
                {
                    found = true;
                    break;
                }

                if (signatureField.Signature != null && signatureField.Signature.SignatureName == signName)
                {
                    found = true;
                    break;
                }
            }

            // fieldDictionary keeps the dictionary of the field the loop broke on, which is only
            // meaningful when found is true.
            if (!found)
            {
                return null;
            }

            try
            {
                PdfDictionary signatureDictionary;
                if (fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5)) is PdfReferenceObject)
                {
                    signatureDictionary = (fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5)) as PdfReferenceObject).GetObject() as PdfDictionary;
                }
                else
                {
                    signatureDictionary = fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5)) as PdfDictionary;
                }

                IPdfObject contents = signatureDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5));
                // An entry holding the PDF null object yields null instead of reaching the
                // verifier.
                if (contents is PdfNull)
                {
                    return null;
                }

                return PdfSignatureVerifier.Create(signatureDictionary).GetSignatureBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5), signName));
            }
        }

        /// <summary>
        /// Unlike GetSignatureContents, this matches only on the name string in the field
        /// dictionary, not on the loaded Signature. It returns the raw bytes of a string entry in
        /// the signature dictionary. An entry that is not a PdfString makes the `as` give null, the
        /// call then throws, and the catch reports this as ArgumentException.
        /// </summary>
        internal byte[] GetSignedData(string signName)
        {
            if (signName == null || signName == "") throw new ArgumentException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12));
            var form = (PdfFormWidget)Form;

            if (form != null)
            {
                if (form.FieldsWidget == null || form.FieldsWidget.Count == 0) { throw new ApplicationException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12)); }
            }

            PdfDictionary fieldDictionary = null;
            bool found = false;
            for (var i = 0; i < form.FieldsWidget.Count; i++)
            {
                var signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null) continue;

                fieldDictionary = signatureField.Dictionary;
                if (fieldDictionary != null
                    && fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12)) != null
                    && (fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12)) as PdfString).GetValue() == signName)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                return null;
            }

            try
            {
                PdfDictionary signatureDictionary;
                if (fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12)) is PdfReferenceObject)
                {
                    signatureDictionary = (fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12)) as PdfReferenceObject).GetObject() as PdfDictionary;
                }
                else
                {
                    signatureDictionary = fieldDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12)) as PdfDictionary;
                }

                return (signatureDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12)) as PdfString).GetBytes();
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 12), signName));
            }
        }

        /// <summary>
        /// Reads the array as (start, length) pairs and joins those slices of m_stream in order.
        /// Each pair is checked in long arithmetic, so start plus length cannot overflow, and a
        /// negative value or a slice past the end throws ArgumentOutOfRangeException. An odd
        /// trailing element is ignored by the division. For example, [0 100 300 50] on a 400-byte
        /// stream gives 150 bytes: bytes 0 to 99 followed by bytes 300 to 349.
        /// </summary>
        private byte[] ReadByteRanges(PdfArray byteRange)
        {
            long streamLength = m_stream.Length;
            long totalLength = 0;
            for (var i = 0; i < byteRange.GetCount() / 2; i++)
            {
                int start = (byteRange.GetElement(2 * i) as PdfInteger).GetValue();
                int length = (byteRange.GetElement(2 * i + 1) as PdfInteger).GetValue();
                if (start < 0 || length < 0 || (long)start + length > streamLength)
                {
                    throw new ArgumentOutOfRangeException("byteRange");
                }

                totalLength += length;
            }

            // Each pair can fit while the sum does not, as with overlapping slices: [0 300 0 300]
            // on a 400-byte stream sums to 600 and is rejected here.
            if (totalLength > streamLength)
            {
                throw new ArgumentOutOfRangeException("byteRange");
            }

            // The total is no larger than the stream length, so the cast is exact for streams
            // below int.MaxValue bytes.
            var data = new byte[(int)totalLength];

            var offset = 0;
            for (var i = 0; i < byteRange.GetCount() / 2; i++)
            {
                int length = (byteRange.GetElement(2 * i + 1) as PdfInteger).GetValue();
                // offset advances by each length, so the slices are laid end to end in the order
                // the pairs appear.
                ReadBytes(data, (byteRange.GetElement(2 * i) as PdfInteger).GetValue(), offset, length);
                offset += length;
            }

            return data;
        }

        /// <summary>
        /// Seeks to the absolute position, reads, then restores the old position so other code
        /// reading m_stream keeps its place. It returns the count from a single Read call, which a
        /// stream may make smaller than count.
        /// </summary>
        private int ReadBytes(byte[] buffer, int position, int offset, int count)
        {
            var oldPosition = m_stream.Position;
            m_stream.Seek(position, SeekOrigin.Begin);
            var readCount = m_stream.Read(buffer, offset, count);
            m_stream.Seek(oldPosition, SeekOrigin.Begin);
            return readCount;
        }

        /// <summary>
        /// Replaces any cached collection with an empty one. The catalog's names object must be
        /// created before GetNames is called on it, and the collection is then registered as its
        /// embedded files.
        /// </summary>
        public PdfAttachmentCollection CreateAttachments()
        {
            m_attachments = new PdfAttachmentCollection();
            Catalog.CreateNames();
            Catalog.GetNames().SetEmbeddedFiles(m_attachments);

            return m_attachments;
        }

        /// <summary>
        /// Stores the empty collection in the catalog as an indirect reference with the same key
        /// arguments that GetBookmarks tests, and caches it in m_bookmarks.
        /// </summary>
        public PdfBookmarkCollection CreateBookmarks()
        {
            m_bookmarks = new PdfBookmarkCollection();
            Catalog.SetValue(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 19), new PdfReferenceObject(m_bookmarks));

            return m_bookmarks;
        }

        /// <summary>
        /// Picks a full rewrite when encryption was switched on or off since loading, the
        /// encryptor's settings changed, incremental update is off, or the header version differs
        /// from FileStructure.Version. In that case a fresh cross table over the same source stream
        /// and encryption dictionary replaces the current one while WriteDocument runs. Otherwise
        /// the original bytes are copied and the new objects appended after them. The writer is
        /// disposed in finally either way.
        /// </summary>
        public override void Save(Stream stream)
        {
            PdfCrossTable crossTable = null;
            var writer = new PdfWriter(stream);
            try
            {
                BeginSave();

                if (Security.Enabled != m_isEncrypted
                    || (m_isEncrypted && Security.Encryptor.IsChanged())
                    || !FileStructure.IncrementalUpdate
                    || ReadVersion(false) != FileStructure.Version)
                {
                    crossTable = CrossTable;
                    base.SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
                    // The new table must point back at this document before writing, as Load does
                    // for the first table.
                    CrossTable.SetDocument(this);
                    try
                    {
                        WriteDocument(writer);
                    }
                    finally
                    {
                        // Restoring in finally means the document keeps its loaded cross table
                        // even when writing throws.
                        base.SetCrossTable(crossTable);
                    }
                }
                else
                {
                    // The original bytes must go to the writer first so the appended update
                    // follows them.
                    CopyOriginalData(writer);
                    WriteDocument(writer);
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
        /// The form is created only when there are fields to add. The count is taken once, and each
        /// field is added bound to the given page.
        /// </summary>
        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
        {
            if (fields.Count > 0 && Form == null)
            {
                CreateFormWidget();
            }

            int count = fields.Count;
            for (var i = 0; i < count; i++)
            {
                PdfField field = fields[i];
                Form.Fields.Add(field, page);
            }
        }

        /// <summary>
        /// Delegates to the page collection, which imports the page together with the given
        /// annotation arrays.
        /// </summary>
        internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> annotations)
        {
            var pageWidget = Pages.ImportPage(document, page, annotations);
            return pageWidget;
        }

        /// <summary>
        /// Cached after the first call; UpdateDocumentInformation normally fills the cache during
        /// Load. When the trailer entry does not dereference to a dictionary, the base class's
        /// document information is used instead.
        /// </summary>
        public override PdfDocumentInformation GetDocumentInformation()
        {
            if (m_documentInformation == null)
            {
                var trailer = CrossTable.GetTrailer();
                var information = PdfCrossTable.Dereference(trailer.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5))) as PdfDictionary;
                if (information != null)
                {
                    m_documentInformation = new PdfDocumentInformation(information, Catalog);
                }
                else
                {
                    m_documentInformation = base.DocumentInformation;
                }
            }

            return m_documentInformation;
        }

        /// <summary>
        /// When Form is not a PdfFormWidget, including when it is null, CreateFormWidget runs; that
        /// call does nothing if m_form is already set.
        /// </summary>
        internal override PdfForm GetForm()
        {
            var form = Form as PdfFormWidget;
            if (form == null)
            {
                CreateFormWidget();
            }

            return Form;
        }

        /// <summary>
        /// SuppressFinalize keeps the finalizer from running a second release; the m_disposed guard
        /// in ReleaseResources covers repeated Dispose calls.
        /// </summary>
        public override void Dispose()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Forwards to the public override so both paths share the same guard.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Runs at most once, because m_disposed is set first and a later call from Dispose, Close
        /// or the finalizer returns at once. With disposing true, each page's renderer is disposed.
        /// The held stream is closed only when m_closeStream is set, and the stream, form, pages
        /// and bookmark references are cleared in every case.
        /// </summary>
        private void ReleaseResources(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;
            // Page renderers are managed objects, so they are touched only on the Dispose path,
            // never from the finalizer.
            if (disposing && Pages.Count > 0)
            {
                for (var i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    PdfPageRenderer renderer = page.RenderPage;
                    if (renderer != null)
                    {
                        renderer.Dispose();
                    }
                }
            }

            if (m_closeStream && m_stream != null)
            {
                m_stream.Close();
                m_stream.Dispose();
            }

            m_stream = null;
            m_form = null;
            MPages = null;
            m_bookmarks = null;
        }

        /// <summary>
        /// Sections are cleared and the base class closes before Dispose. CheckEncryption also
        /// calls this during construction when the password is wrong, so it can run on a partly
        /// loaded document.
        /// </summary>
        public override void Close(bool completely)
        {
            m_sections = null;
            base.Close(completely);
            Dispose();
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares the stream, cross table, catalog and
        /// caches, and its close flag too, so disposing either copy closes the stream the other
        /// still reads.
        /// </summary>
        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Rebuilds a number array in a dictionary read from the catalog, or created and stored
        /// there when missing. For each kid of the root pages node it appends a pair: the index of
        /// the kid's first page, then the element of the PdfPageNumber at the same position, or a
        /// default one when that slot is null. Start indices add up the sizes of the kids' arrays,
        /// so kids whose arrays hold 3 and 5 entries get starts 0 and 3.
        /// </summary>
        internal void BuildPageTree()
        {
            PdfDictionary pageLabels = Catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2)) as PdfDictionary;
            if (pageLabels == null)
            {
                pageLabels = new PdfDictionary();
                Catalog.SetProperty(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2), pageLabels);
            }

            PdfArray numbers = new PdfArray();
            // A new array replaces any earlier one, so each save writes the pairs afresh instead
            // of adding to old ones.
            pageLabels.SetProperty(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2), numbers);

            IPdfObject pagesReference = Catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2));
            PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
            PdfArray kids = pages.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2)) as PdfArray;

            int pageIndex = 0;
            for (var i = 0; i < kids.GetCount(); i++)
            {
                // Entries are matched to kids by position, not to individual pages.
                PdfPageNumber pageNumber = m_pageNumbers[i];
                if (pageNumber == null)
                {
                    pageNumber = new PdfPageNumber();
                }

                numbers.Add(new PdfInteger(pageIndex));
                var kidReference = kids.GetElement(i) as PdfReferenceObject;
                var kid = CrossTable.GetObject(kidReference) as PdfDictionary;
                var kidPages = kid.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 2)) as PdfArray;
                // The size of the kid's array is counted as its number of pages when the next
                // start index is computed.
                pageIndex += kidPages.GetCount();

                numbers.Add(((IPdfWrapper)pageNumber).GetElement());
            }
        }

        internal override bool IsEncrypted()
        {
            return m_isEncrypted;
        }

        /// <summary>
        /// Requires a readable, seekable stream, keeps it as m_stream and builds state in an order
        /// that later steps depend on. The object table and sections come first, then a cross table
        /// linked to this document. The encryption check follows, which needs the cross table and
        /// installs the encryptor before the catalog is read. Then come the catalog, document
        /// information (which uses m_isEncrypted and the catalog), the header version and mark
        /// info.
        /// </summary>
        private void Load(Stream stream)
        {
            if (!stream.CanRead || !stream.CanSeek)
            {
                throw new ArgumentException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 0), PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 0));
            }

            m_stream = stream;
            var objectTable = new PdfTableEntry();
            base.SetPdfObjects(objectTable);
            m_sections = new PdfSectionCollection(this);
            var crossTable = new PdfCrossTable(stream);
            crossTable.SetDocument(this);
            base.SetCrossTable(crossTable);
            m_isEncrypted = CheckEncryption();
            base.SetCatalog(LoadCatalog());
            UpdateDocumentInformation();
            ReadFileVersion();
            ReadMarkInfo();

            if (Catalog.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 0)))
            {
                IPdfObject flag = Catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 0));
                // Only a boolean true triggers LoadExtendedContent; any other value type, or
                // false, is ignored.
                if (flag is PdfBooleanValue && (flag as PdfBooleanValue).GetValue())
                {
                    LoadExtendedContent();
                }
            }
        }

        private void LoadExtendedContent()
        {
        }

        /// <summary>
        /// When the catalog's dictionary entry holds the key, its boolean is copied into
        /// FileStructure.TaggedPdf. Without the dictionary or the key, TaggedPdf keeps its current
        /// value.
        /// </summary>
        private void ReadMarkInfo()
        {
            PdfDictionary markInfo
                = CrossTable.GetCatalogDictionary().GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 10)) as PdfDictionary;
            if (markInfo
                 != null
                && markInfo
                .ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 10)))
            {
                PdfBooleanValue marked = markInfo
                    .GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 10)) as PdfBooleanValue;
                FileStructure.TaggedPdf
                    = marked.GetValue();
            }
        }

        /// <summary>
        /// Passing true lets ReadVersion turn off incremental update for the header version that
        /// requires it.
        /// </summary>
        private void ReadFileVersion()
        {
            FileStructure.Version = ReadVersion(true);
        }

        /// <summary>
        /// Defaults to Version1_5. It reads m_stream from offset 0 and returns the default when the
        /// first line lacks the expected prefix or there is no second line. Otherwise the second
        /// line is looked up in s_versionMap and its index mapped to Version1_0 through Version1_7,
        /// and an unknown line keeps the default. With updateStructure true, index 2 also sets
        /// FileStructure.IncrementalUpdate to false, which sends Save down the full-rewrite path.
        /// </summary>
        private PdfVersion ReadVersion(bool updateStructure)
        {
            PdfVersion version = PdfVersion.Version1_5;
            PdfStreamReader reader = new PdfStreamReader(m_stream);
            reader.SetPosition(0L);
            var line = reader.ReadLine();
            if (!line.StartsWith(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 4)))
            {
                return version;
            }

            line = reader.ReadLine();
            if (line == null)
            {
                return version;
            }

            // The map is built on the first call and reused by every later call in any instance.
            if (s_versionMap == null)
            {
                var versionMap = new Dictionary<string, int>(8);
                versionMap.Add(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 4), 0);
                versionMap.Add(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 4), 1);
                versionMap.Add(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 4), 2);
                versionMap.Add(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 4), 3);
                versionMap.Add(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 4), 4);
                versionMap.Add(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 4), 5);
                versionMap.Add(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 4), 6);
                versionMap.Add(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 4), 7);
                s_versionMap = versionMap;
            }

            int index;
            if (s_versionMap.TryGetValue(line, out index))
            {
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
            }

            return version;
        }

        /// <summary>
        /// Wraps the cross table's catalog dictionary in a PdfCatalog and re-registers that
        /// dictionary in PdfObjects against the wrapper, then inspects it for entries that set the
        /// dirty flag.
        /// </summary>
        private PdfCatalog LoadCatalog()
        {
            var catalog = new PdfCatalog(this, CrossTable.GetCatalogDictionary());
            PdfObjects.Reregister(CrossTable.GetCatalogDictionary(), catalog);
            PdfDictionary catalogDictionary = catalog;
            if (catalogDictionary != null)
            {
                InspectCatalog(catalogDictionary);
            }

            return catalog;
        }

        /// <summary>
        /// Sets the dirty flag when a catalog entry, whether an indirect reference or an inline
        /// dictionary, contains either of the keys looked up. The test appears in two blocks of the
        /// same form, and the second block is skipped when the flag is already set, including when
        /// it was set before this call.
        /// </summary>
        private void InspectCatalog(PdfDictionary catalog)
        {
            if (catalog.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)))
            {
                if (catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)) is PdfReferenceObject)
                {
                    var reference = catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)) as PdfReferenceObject;
                    var entry = reference.GetObject() as PdfDictionary;
                    if (entry != null
                        && (entry.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13))
                            || entry.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13))))
                    {
                        SetDirty(true);
                    }
                }
                else if (catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)) is PdfDictionary)
                {
                    var entry = catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)) as PdfDictionary;
                    if (entry.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13))
                        || entry.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)))
                    {
                        SetDirty(true);
                    }
                }
            }

            if (IsDirty())
            {
                return;
            }

            if (!catalog.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)))
            {
                return;
            }

            if (catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)) is PdfReferenceObject)
            {
                var reference = catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)) as PdfReferenceObject;
                var entry = reference.GetObject() as PdfDictionary;
                if (entry != null
                    && (entry.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13))
                        || entry.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13))))
                {
                    SetDirty(true);
                }
            }
            else if (catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)) is PdfDictionary)
            {
                var entry = catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)) as PdfDictionary;
                if (entry.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13))
                    || entry.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 13)))
                {
                    SetDirty(true);
                }
            }
        }

        /// <summary>
        /// Resolves the trailer's information entry, through Dereference when it is a reference, or
        /// after wrapping it in a new reference otherwise. For an encrypted document with XMP
        /// metadata, each information entry that exists is overwritten with the matching XMP value
        /// when that value is non-empty and differs. The values come from the producer, first
        /// creator, default title, creator tool and the create and modify dates. Finally the
        /// dictionary is wrapped as m_documentInformation and registered in PdfObjects against the
        /// wrapper's element.
        /// </summary>
        private void UpdateDocumentInformation()
        {
            PdfDictionary information = null;
            IPdfObject informationEntry = CrossTable.GetTrailer().GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1));
            if (informationEntry != null)
            {
                if (informationEntry is PdfReferenceObject)
                {
                    information = PdfCrossTable.Dereference(informationEntry) as PdfDictionary;
                }
                else
                {
                    var reference = new PdfReferenceObject(informationEntry);
                    information = PdfCrossTable.Dereference(reference) as PdfDictionary;
                }
            }

            // The XMP values are synced only for encrypted documents; otherwise the information
            // dictionary is used as read.
            if (information != null && m_isEncrypted && Catalog.GetMetadata() != null)
            {
                XmpMetadata metadata = Catalog.GetMetadata();

                if (information.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1))
                    && metadata.PDFSchema != null
                    && metadata.PDFSchema.GetProducer() != string.Empty
                    && metadata.PDFSchema.GetProducer() != (information.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1)) as PdfString).GetValue())
                {
                    information.SetProperty(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1), new PdfString(metadata.PDFSchema.GetProducer()));
                }

                if (information.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1))
                    && metadata.DublinCoreSchema.GetCreator().GetValues() != null
                    && metadata.DublinCoreSchema.GetCreator().GetValues()[0] != string.Empty
                    && metadata.DublinCoreSchema.GetCreator().GetValues()[0] != (information.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1)) as PdfString).GetValue())
                {
                    information.SetProperty(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1), new PdfString(metadata.DublinCoreSchema.GetCreator().GetValues()[0]));
                }

                if (information.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1))
                    && metadata.DublinCoreSchema != null
                    && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
                    && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (information.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1)) as PdfString).GetValue())
                {
                    information.SetProperty(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1), new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
                }

                if (information.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.GetCreatorTool() != string.Empty
                    && metadata.BasicSchema.GetCreatorTool() != (information.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1)) as PdfString).GetValue())
                {
                    information.SetProperty(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1), new PdfString(metadata.BasicSchema.GetCreatorTool()));
                }

                // The comparison uses the date's default ToString text, while the value written
                // uses the format string passed to ToString.
                if (information.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
                    && metadata.BasicSchema.GetCreateDate().ToString() != (information.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1)) as PdfString).GetValue())
                {
                    DateTime createDate = metadata.BasicSchema.GetCreateDate();
                    information.SetProperty(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1), new PdfString(createDate.ToString(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1))));
                }

                if (information.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
                    && metadata.BasicSchema.GetModifyDate().ToString() != (information.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1)) as PdfString).GetValue())
                {
                    DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
                    information.SetProperty(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1), new PdfString(modifyDate.ToString(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 1))));
                }
            }

            // Runs whether or not encryption was involved; with no usable information dictionary,
            // the cache stays unset and GetDocumentInformation later decides.
            if (information != null)
            {
                m_documentInformation = new PdfDocumentInformation(information, Catalog);
                PdfObjects.Reregister(information, ((IPdfWrapper)m_documentInformation).GetElement());
            }
        }

        /// <summary>
        /// Returns false when there is no encryption dictionary. Otherwise a null password becomes
        /// an empty string, and the trailer must carry the entry read here or PdfDocumentException
        /// is thrown. An encryptor is configured from the dictionary, and the optional metadata
        /// flag is applied before ReadFromDictionary. The password is checked against the first
        /// element of the trailer array; on failure the document is closed and PdfDocumentException
        /// thrown. On success the encryptor goes into both a new PdfSecurity and the cross table.
        /// </summary>
        private bool CheckEncryption()
        {
            var encrypted = false;
            var trailer = CrossTable.GetTrailer();
            var encryptionDictionary = CrossTable.GetEncryptionDictionary();
            if (encryptionDictionary == null)
            {
                return encrypted;
            }

            if (m_password == null)
            {
                m_password = string.Empty;
            }

            IPdfObject ids = trailer.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5));
            if (ids == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5));
            }

            var idArray = ids as PdfArray;
            // Only the first array element, as a string, takes part in the password check.
            var documentId = idArray.GetElement(0) as PdfString;
            encrypted = true;
            var encryptor = new PdfEncryptor();
            if (encryptionDictionary.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5)))
            {
                encryptor.SetEncryptMetadata((encryptionDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5)) as PdfBooleanValue).GetValue());
            }

            encryptor.ReadFromDictionary(encryptionDictionary);
            if (!encryptor.CheckPassword(m_password, documentId))
            {
                Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 5));
            }

            // Runs only after the password check passes, so a failed check leaves the dictionary
            // and the security settings untouched.
            encryptionDictionary.SetEncrypted(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = encryptor;
            base.SetSecurity(security);
            CrossTable.SetEncryptor(encryptor);
            return encrypted;
        }

        /// <summary>
        /// Dereferences a catalog entry to a dictionary and reads its fields array. fields starts
        /// as an empty array, so GetCount is safe when the dictionary or the entry is missing. When
        /// the catalog contains the tested key and no fields were found, the entry is dereferenced
        /// again. The result is the dictionary or null.
        /// </summary>
        private PdfDictionary GetAcroFormDictionary()
        {
            PdfCatalog catalog = Catalog;
            PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 3))) as PdfDictionary;
            PdfArray fields = new PdfArray();
            if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 3)))
            {
                fields = formDictionary.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 3)) as PdfArray;
            }

            if (catalog.ContainsKey(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 3)) && fields.GetCount() == 0)
            {
                formDictionary = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 3))) as PdfDictionary;
            }

            return formDictionary;
        }

        /// <summary>
        /// Returns null when the catalog entry is missing or does not dereference to a dictionary,
        /// which makes GetAttachments create a new collection.
        /// </summary>
        private PdfDictionary GetAttachmentsDictionary()
        {
            PdfCatalog catalog = Catalog;
            PdfDictionary attachmentsDictionary = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.b("巰粚\x13㯑⠓⚕♗↙∛↝⽟⚡ⓣⵥ⻧㍩㽫䙭䑯䁱㭳", 11))) as PdfDictionary;
            return attachmentsDictionary;
        }

        /// <summary>
        /// Binds the writer to this document, rebuilds the page number array if any were added, has
        /// the cross table write all objects, then creates the trailer from the writer.
        /// BuildPageTree must come before CrossTable.Save so that its changes to the catalog are
        /// written.
        /// </summary>
        private void WriteDocument(PdfWriter writer)
        {
            writer.SetDocument(this);
            if (m_hasPageNumbers)
            {
                BuildPageTree();
            }

            CrossTable.Save(writer);

            var trailer = new PdfTrailer(writer);
            base.SetTrailer(trailer);
        }

        /// <summary>
        /// Copies the whole held stream from offset 0 into the writer as the base for an
        /// incremental update, using one Read into a buffer the size of the stream.
        /// </summary>
        private void CopyOriginalData(PdfWriter writer)
        {
            var length
                = m_stream.Length;
            var data
                = new byte[length];
            m_stream
                .Position = 0;
            m_stream.Read(data, 0, (int)length);
            writer.Write(data);
        }

        /// <summary>
        /// Reads the whole stream from position 0, so it needs a seekable stream with a known
        /// length. It drops trailing zero bytes and returns a new MemoryStream with the rest,
        /// positioned at its end. For example, a 1,000-byte input whose last 24 bytes are zero
        /// gives a 976-byte stream.
        /// </summary>
        private Stream TrimStream(Stream stream)
        {
            var data = new byte[stream.Length];

            stream.Position = 0;

            stream.Read(data, 0, data.Length);

            var lastIndex = data.Length - 1;

            while (data[lastIndex] == 0)
            {
                lastIndex--;
            }

            var trimmedData = new byte[lastIndex + 1];

            Array.Copy(data, trimmedData, lastIndex + 1);

            var result = new MemoryStream();

            result.Write(trimmedData, 0, trimmedData.Length);

            data = null;
            trimmedData = null;
            return result;
        }
    }
}
