/*
 * Loads an existing PDF from a path, byte array or stream and exposes its form, bookmarks,
 * attachments, document information, conformance level and page labels. Most of these are built
 * lazily from the catalog on first access. Every constructor ends in Load, which sets up the
 * object collection, sections and a cross table over the source stream in a fixed order. Security
 * is read before the catalog, and the catalog before the document information, version and tagged
 * flag. Saving either copies the source bytes and appends an incremental update, or rewrites the
 * whole document through a temporary cross table. Signature helpers find form fields by name and
 * read or verify byte ranges taken from the source stream.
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
    /// <summary>
    /// Represents the document object for Portable Documents Format
    /// </summary>
    internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
    {
        #region Struct Data

        /// <summary>
        /// Password that ReadSecurity checks. Only the stream-and-password constructor sets it,
        /// before Load runs; ReadSecurity turns null into an empty string when the document has an
        /// encryption dictionary.
        /// </summary>
        private string m_password;
        /// <summary>
        /// Source stream kept by Load. The constructors without a password pass a trimmed in-memory
        /// copy; the password constructors pass the stream as given. ReadVersion, CopySource,
        /// GetByteRangeData and SaveChanges all read or write it.
        /// </summary>
        private Stream m_stream;
        /// <summary>
        /// Result of ReadSecurity. Save compares it with Security.Enabled to decide whether an
        /// incremental update is still possible.
        /// </summary>
        private bool m_encrypted;
        /// <summary>
        /// Form cached by the Form getter or by CreateForm; Dispose clears it.
        /// </summary>
        private PdfFormWidget m_form;
        private PdfBookmarkCollection m_bookmarks;
        /// <summary>
        /// Set by the path and byte-array constructors. Dispose closes m_stream only when this is
        /// true, so a stream handed in by the caller is never closed here.
        /// </summary>
        private bool m_openFromArray;
        /// <summary>
        /// Makes Dispose run its body at most once.
        /// </summary>
        private bool m_disposed;
        private PdfDocumentInformation m_documentInformation;
        /// <summary>
        /// In-memory stream created by every constructor. SaveChanges saves into it before writing
        /// the source.
        /// </summary>
        private MemoryStream m_mStream;
        private PdfColorSpace m_colorSpace;
        private PdfAttachmentCollection m_attachments;
        private string m_userPassword;
        /// <summary>
        /// Value returned by the PageNumber getter. The setter never changes it; it adds to
        /// m_pageNumbers instead.
        /// </summary>
        private PdfPageNumber m_pageNumber;
        /// <summary>
        /// Page labels that WritePageLabels reads by position, one per top-level kid of the page
        /// tree.
        /// </summary>
        private PdfPageNumberCollection m_pageNumbers;
        /// <summary>
        /// Becomes true on the first PageNumber assignment and makes WriteDocument rewrite the page
        /// labels on every later save.
        /// </summary>
        private bool m_isPageNumberRef;
        /// <summary>
        /// File path from the path constructors. When set, SaveChanges also overwrites this file
        /// with the saved bytes.
        /// </summary>
        private string m_path;
        /// <summary>
        /// Cached conformance level. None means "not yet determined", so the getter scans again on
        /// each read until it finds a level.
        /// </summary>
        private PdfConformanceLevel m_conformance;

        /// <summary>
        /// Set during load by CheckCatalogEntries when one of two catalog entries holds a
        /// dictionary with a given key.
        /// </summary>
        internal bool IsTemplateDocument { get; set; }

        /// <summary>
        /// Gets or sets whether a new form is created when the document has none.
        /// </summary>
        public bool CreateFormIfMissing { get; set; }

        #endregion

        /// <summary>
        /// Gets the page number; setting a value adds it to the page labels.
        /// </summary>
        public override PdfPageNumber PageNumber
        {
            get
            {
                return m_pageNumber;
            }
            set
            {
                // The collection is created on first use. Each assignment appends, so setting the
                // property twice adds two labels, and later positions shift accordingly.
                if(m_pageNumbers == null)m_pageNumbers = new PdfPageNumberCollection();
                // The flag makes the next WriteDocument call WritePageLabels.
                m_isPageNumberRef = true;

                m_pageNumbers.Add(value);
            }
        }

        // Gets or sets the user password.
        internal string UserPassword
        {
            get
            {
                return m_userPassword;
            }
            // Load reads m_password, not this value. The path and byte-array overloads assign it
            // only after loading has finished.
            set
            {
                m_userPassword = value;
            }
        }

        /// <summary>
        /// Gets the attachments of the document.
        /// </summary>
        public override PdfAttachmentCollection Attachments
        {
            get
            {
                // Built once from the catalog's attachments dictionary. When that dictionary is
                // missing, the getter returns null and looks again on the next access;
                // CreateAttachments is the way to add one.
                if (m_attachments == null)
                {
                    PdfDictionary attachments = GetAttachmentsDictionary();
                    if (attachments != null)
                    {
                        m_attachments = new PdfAttachmentCollection(attachments, CrossTable);
                        // The wrapper is handed to the catalog, so later catalog work sees the
                        // same collection instance.
                        Catalog.SetWrapper(m_attachments);
                    }
                }
                return m_attachments;
            }
        }

        /// <summary>
        /// Gets or sets the color space of the document.
        /// </summary>
        public override PdfColorSpace ColorSpace
        {
            get
            {
                // Only RGB, CMYK and GrayScale are kept. Any other value is replaced by RGB, both
                // here and in the setter, so the getter never returns another member.
                if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
                    return m_colorSpace;
                return PdfColorSpace.RGB;
            }
            set
            {
                if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
                    m_colorSpace = value;
                else
                    m_colorSpace = PdfColorSpace.RGB;
            }
        }

        /// <summary>
        /// Gets the form of the document.
        /// </summary>
        public override PdfForm Form
        {
            get
            {
                // On first access the form is loaded from the catalog. When there is none, it is
                // created only if CreateFormIfMissing is set; otherwise null is returned and the
                // lookup is repeated next time.
                if (m_form == null)
                {
                    PdfDictionary formDictionary = GetFormDictionary();
                    if (formDictionary != null)
                    {
                        m_form = new PdfFormWidget(formDictionary, CrossTable);
                        Catalog.SetWrapper(m_form);
                        // Unless the static SkipWidgetLoading flag is set, every page that is a
                        // PdfPageWidget loads its widgets right after the form is wrapped. Pages
                        // are reached through the document held by the form's cross table.
                        if (!PdfPageBase.SkipWidgetLoading)
                        {
                            for (int i = 0; i < (m_form.CrossTable.Document as PdfLoadedDocument).Pages.Count; i++)
                            {
                                PdfPageWidget page = (m_form.CrossTable.Document as PdfLoadedDocument).Pages[i] as PdfPageWidget;
                                if (page != null)
                                    page.LoadWidgets();
                            }
                        }
                    }
                    else if (CreateFormIfMissing)
                    {
                        // A new empty form is stored by reference in the catalog and handed to it,
                        // so the next save writes it.
                        m_form = new PdfFormWidget(CrossTable);
                        Catalog.SetValue(PdfNamedAction.GetString("", 18), new PdfReferenceHolder(m_form));
                        Catalog.SetWrapper(m_form);
                    }
                }
                return m_form;
            }
        }

        /// <summary>
        /// Gets the bookmarks of the document.
        /// </summary>
        public override PdfBookmarkCollection Bookmarks
        {
            get
            {
                // Bookmarks are loaded from the catalog entry only while nothing is cached.
                if (Catalog.ContainsKey(PdfNamedAction.GetString("", 8)) && m_bookmarks == null)
                {
                    PdfDictionary outlines = PdfCrossTable.Dereference(Catalog[PdfNamedAction.GetString("", 8)]) as PdfDictionary;
                    m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
                    m_bookmarks.Load();
                }
                // When the catalog has no bookmarks, CreateBookmarks builds an empty collection
                // and writes a reference to it into the catalog. Merely reading this property
                // therefore changes the catalog.
                if (m_bookmarks == null)
                    m_bookmarks = CreateBookmarks();
                return m_bookmarks;
            }
        }

        /// <summary>
        /// Gets or sets the conformance level of the document.
        /// </summary>
        public override PdfConformanceLevel Conformance
        {
            get
            {
                // The scan runs only while the cached value is None. A document with no recognised
                // level is rescanned on every read.
                if (m_conformance == PdfConformanceLevel.None)
                {
                    PdfArray intents = Catalog[PdfNamedAction.GetString("", 3)] as PdfArray;
                    if (intents != null)
                    {
                        // Walks the array stored in the catalog and skips entries that are not
                        // dictionaries. The first entry whose subtype matches sets Pdf_A1B. The
                        // second test also requires a version string in the document information
                        // and sets Pdf_X1A2001.
                        for (int i = 0; i < intents.Count; i++)
                        {
                            PdfDictionary intent = intents[i] as PdfDictionary;
                            if (intent == null)
                                continue;
                            PdfName subtype = intent[PdfNamedAction.GetString("", 3)] as PdfName;
                            if (subtype.Value == PdfNamedAction.GetString("", 3))
                            {
                                m_conformance = PdfConformanceLevel.Pdf_A1B;
                                break;
                            }
                            if (subtype.Value == PdfNamedAction.GetString("", 3)
                                && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.GetString("", 3)))
                            {
                                PdfString version = DocumentInformation.Dictionary[PdfNamedAction.GetString("", 3)] as PdfString;
                                if (version.Value == PdfNamedAction.GetString("", 3))
                                {
                                    m_conformance = PdfConformanceLevel.Pdf_X1A2001;
                                    break;
                                }
                            }
                        }
                    }

                    // The XMP fallback runs when the array is missing or the array pass produced
                    // Pdf_A1B. A1B found in the array therefore survives only if the XMP data
                    // confirms it.
                    if (intents == null || m_conformance == PdfConformanceLevel.Pdf_A1B)
                    {
                        string partKey = PdfNamedAction.GetString("", 3);
                        string conformanceKey = PdfNamedAction.GetString("", 3);
                        XmlElement root = DocumentInformation.XmpMetadata.Xmpmeta;
                        bool found = false;
                        // Searches the grandchildren of the xmpmeta root. A node matches either
                        // through two attributes or through two child elements with matching inner
                        // text; the first match ends both loops.
                        foreach (XmlNode description in root.ChildNodes)
                        {
                            foreach (XmlNode node in description.ChildNodes)
                            {
                                XmlAttribute part = node.Attributes[partKey];
                                XmlAttribute conformance = node.Attributes[conformanceKey];
                                if (part != null && conformance != null
                                    && part.Value == PdfNamedAction.GetString("", 3)
                                    && conformance.Value == PdfNamedAction.GetString("", 3))
                                {
                                    m_conformance = PdfConformanceLevel.Pdf_A1B;
                                    found = true;
                                    break;
                                }
                                if (node.InnerXml.Contains(PdfNamedAction.GetString("", 3))
                                    && node[partKey].InnerText == PdfNamedAction.GetString("", 3)
                                    && node[conformanceKey].InnerText == PdfNamedAction.GetString("", 3))
                                {
                                    m_conformance = PdfConformanceLevel.Pdf_A1B;
                                    found = true;
                                    break;
                                }
                            }
                            if (found)
                                break;
                        }
                        // When nothing matches, the level becomes None, even if the array pass had
                        // set Pdf_A1B.
                        if (!found)
                            m_conformance = PdfConformanceLevel.None;
                    }
                }
                return m_conformance;
            }
            set
            {
                // Any assigned value other than None is returned as is. None makes the next read
                // scan the document again.
                m_conformance = value;
            }
        }

        /// <summary>
        /// Gets the document information.
        /// </summary>
        public override PdfDocumentInformation DocumentInformation
        {
            get
            {
                // SyncDocumentInformation normally fills this during load. This branch covers a
                // trailer without an information dictionary, where the base class supplies the
                // object.
                if (m_documentInformation == null)
                {
                    PdfDictionary trailer = CrossTable.Trailer;
                    PdfDictionary info = PdfCrossTable.Dereference(trailer[PdfNamedAction.GetString("", 8)]) as PdfDictionary;
                    if (info != null)
                        m_documentInformation = new PdfDocumentInformation(info, Catalog);
                    else
                        m_documentInformation = base.DocumentInformation;
                }
                return m_documentInformation;
            }
        }

        /// <summary>
        /// Gets value that indicates if document was encrypted.
        /// </summary>
        internal override bool Encrypted
        {
            get
            {
                return m_encrypted;
            }
        }

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        public PdfLoadedDocument(string path)
            : this(OpenStream(path), true)
        {
            // The private constructor trims the file into memory and disposes the file stream. The
            // flag then lets Dispose close that in-memory copy.
            m_openFromArray = true;
            // Keeping the path makes SaveChanges write the result back to this file.
            m_path = path;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class with a password.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <param name="userPassword">The user password.</param>
        public PdfLoadedDocument(string path, string userPassword):this(OpenStream(path), userPassword)
        {
            // This overload goes through the stream-and-password constructor, so the open file
            // stream itself becomes m_stream without trimming. Dispose closes it because of the
            // flag.
            m_openFromArray = true;
            UserPassword = userPassword;
            m_path = path;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
        /// </summary>
        /// <param name="buffer">The content of the file</param>
        public PdfLoadedDocument(byte[] buffer)
            : this(OpenStream(buffer), true)
        {
            // The byte array becomes a MemoryStream, which is then trimmed into a second
            // MemoryStream.
            m_openFromArray = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
        /// </summary>
        /// <param name="buffer">The content of the file</param>
        /// <param name="userPassword">The password.</param>
        public PdfLoadedDocument(byte[] buffer, string userPassword)
            : this(OpenStream(buffer), userPassword)
        {
            UserPassword = userPassword;
            m_openFromArray = true;
        }

        /// <summary>
        /// Shared by the path and byte overloads that take no password. The source is copied
        /// without its trailing zero bytes, and the copy is what Load keeps.
        /// </summary>
        private PdfLoadedDocument(Stream stream, bool disposeSource)
        {
            m_mStream = new MemoryStream();
            if (stream == null)
                throw new ArgumentNullException(PdfNamedAction.GetString("", 10));

            Stream trimmed = TrimStream(stream);
            // The original stream is released once its bytes have been copied, so the file is no
            // longer held open.
            if (disposeSource)
                stream.Dispose();

            Load(trimmed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public PdfLoadedDocument(Stream stream)
        {
            // The caller's stream is copied and never disposed here. Because m_openFromArray stays
            // false, Dispose does not close the copy either.
            m_mStream = new MemoryStream();
            if (stream == null)
                throw new ArgumentNullException("stream");

            Stream trimmed = TrimStream(stream);
            Load(trimmed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfLoadedDocument"/> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="userPassword">User password.</param>
        public PdfLoadedDocument(Stream stream, string userPassword)
        {
            // This stream is used directly, without trimming. Load requires it to be readable and
            // seekable.
            m_mStream = new MemoryStream();
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (userPassword == null)
                throw new ArgumentNullException("stream");

            // Must be set before Load, because ReadSecurity checks this password while the cross
            // table is being read.
            m_password = userPassword;

            Load(stream);
        }
        #endregion


        /// <summary>
        /// Releases the resources when the object is collected.
        /// </summary>
        ~PdfLoadedDocument()
        {
            // Passing false skips disposing the page renderers. The source stream is still closed
            // when it came from a path or array.
            Dispose(false);
        }

        private static Stream OpenStream(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            // A missing file raises ArgumentException before any open is attempted.
            if (!File.Exists(path))
                throw new ArgumentException(PdfNamedAction.GetString("", 18), "path");

            FileInfo fi = new FileInfo(path);
            // Files with the ReadOnly attribute are opened for reading only.
            bool isReadOnly = (fi.Attributes & FileAttributes.ReadOnly) != 0;

            if (!isReadOnly)
            {
                try
                {
                    // Read-write access with shared reading is tried first. An IOException falls
                    // back to read-only, and then SaveChanges will refuse to write. Write access
                    // matters only for the password overload, which keeps this stream; the other
                    // path overload copies it and disposes it.
                    return fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException)
                {
                    return fi.OpenRead();
                }
            }
            else
                return fi.OpenRead();
        }
        private static Stream OpenStream(byte[] buffer)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            // The MemoryStream wraps the caller's array rather than copying it, and it cannot grow
            // beyond the array's length.
            MemoryStream ms = new MemoryStream(buffer);

            return ms;
        }

        /// <summary>
        /// Saves the document back to its source stream and, when it was opened from a file, to that file.
        /// </summary>
        public void SaveChanges()
        {
            // A full Save into the internal memory stream runs first, which also runs PrepareSave.
            Save(m_mStream);
            // The source must be writable. A file opened read-only by OpenStream(string) ends here
            // with PdfException.
            if (!m_stream.CanWrite)
                throw new PdfException(PdfNamedAction.GetString("", 1));

            using (PdfWriter writer = new PdfWriter(m_stream))
            {
                // An incremental update appends only the changed objects after the existing bytes.
                // Otherwise Save writes the whole document from position 0 through its own writer.
                if (FileStructure.IncrementalUpdate)
                {
                    writer.Position = writer.Length;
                    WriteDocument(writer);
                }
                else
                {
                    writer.Position = 0L;
                    Save(m_stream);
                }

                // When the document came from a path, the entire source stream is copied into the
                // file. SetLength cuts off old bytes if the new content is shorter.
                if (!string.IsNullOrEmpty(m_path))
                {
                    using (FileStream file = new FileStream(m_path, FileMode.Open, FileAccess.Write))
                    {
                        int length = (int)m_stream.Length;
                        m_stream.Position = 0L;
                        byte[] data = new byte[length];
                        m_stream.Read(data, 0, length);
                        file.Write(data, 0, length);
                        file.SetLength(length);
                        file.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Creates the form when the document has none.
        /// </summary>
        public void CreateForm()
        {
            // Returns without change when a form is already cached. Otherwise it stores an empty
            // form by reference in the catalog.
            if (m_form != null)
                return;

            m_form = new PdfFormWidget(CrossTable);
            Catalog.SetValue(PdfNamedAction.GetString("", 19), new PdfReferenceHolder(m_form));
            Catalog.SetWrapper(m_form);
        }

        /// <summary>
        /// Verifies the signature with the given field or signature name.
        /// </summary>
        /// <param name="fieldOrSignatureName">Signature field name or signature name.</param>
        /// <returns>True if the signature is valid.</returns>
        internal override bool VerifySignature(string fieldOrSignatureName)
        {
            // A null or empty name raises ArgumentException. A form with no fields raises
            // ApplicationException.
            if (fieldOrSignatureName == null || fieldOrSignatureName == "")
                throw new ArgumentException(PdfNamedAction.GetString("", 11));

            // Reading Form may load the form and its page widgets, or create a form when
            // CreateFormIfMissing is set.
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.GetString("", 11));

            // Finds the field whose signature name or field dictionary string equals the given
            // name. No match raises ApplicationException carrying the name.
            PdfSignatureFieldWidget signatureField = GetSignatureField(form, fieldOrSignatureName);
            if (signatureField == null)
                throw new ApplicationException(string.Format(PdfNamedAction.GetString("", 11), fieldOrSignatureName));

            PdfDictionary fieldDictionary = signatureField.Dictionary;
            try
            {
                // The signature dictionary may be stored directly in the field or behind a
                // reference; both are resolved.
                PdfDictionary signature;
                if (fieldDictionary[PdfNamedAction.GetString("", 11)] is PdfReferenceHolder)
                    signature = (fieldDictionary[PdfNamedAction.GetString("", 11)] as PdfReferenceHolder).Object as PdfDictionary;
                else
                    signature = fieldDictionary[PdfNamedAction.GetString("", 11)] as PdfDictionary;

                // A field without a signature dictionary is reported as not valid rather than
                // raising an error.
                if (signature == null)
                    return false;

                // The byte range is read from the signature dictionary, with a second lookup when
                // the first is not an array.
                PdfArray range = signature[PdfNamedAction.GetString("", 11)] as PdfArray;
                if (range == null)
                    range = signature[PdfNamedAction.GetString("", 11)] as PdfArray;
                byte[] signedData = GetByteRangeData(range);

                // GetSignatureWidget usually returns the field after the match. If that widget has
                // a name string different from the requested name, its byte ranges are hashed
                // instead, but they are checked against the same signature.
                PdfSignatureFieldWidget widget = GetSignatureWidget(form, fieldOrSignatureName);
                PdfDictionary widgetDictionary = widget != null ? widget.Dictionary : null;
                if (widgetDictionary != null
                    && widgetDictionary[PdfNamedAction.GetString("", 11)] != null
                    && (widgetDictionary[PdfNamedAction.GetString("", 11)] as PdfString).Value != fieldOrSignatureName)
                {
                    range = widgetDictionary[PdfNamedAction.GetString("", 11)] as PdfArray;
                    if (range == null)
                        range = widgetDictionary[PdfNamedAction.GetString("", 11)] as PdfArray;
                    byte[] widgetData = GetByteRangeData(range);
                    return PdfSignatureContent.FromDictionary(signature).Verify(widgetData);
                }

                return PdfSignatureContent.FromDictionary(signature).Verify(signedData);
            }
            catch (Exception)
            {
                // Every failure inside the block, including a malformed byte range or a
                // verification error, is rethrown as ArgumentException carrying the name. The
                // original exception is not kept.
                throw new ArgumentException(string.Format(PdfNamedAction.GetString("", 11), fieldOrSignatureName));
            }
        }

        /// <summary>
        /// Linear scan over the form's fields. On each signature field the signature-name test runs
        /// before the dictionary-string test, and the first field that passes either one is
        /// returned. Null means no match.
        /// </summary>
        private PdfSignatureFieldWidget GetSignatureField(PdfFormWidget form, string fieldOrSignatureName)
        {
            PdfSignatureFieldWidget signatureField = null;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary dictionary = signatureField.Dictionary;
                if (signatureField.Signature != null && signatureField.Signature.SignatureName == fieldOrSignatureName)
                    return signatureField;

                if (dictionary != null
                    && dictionary[PdfNamedAction.GetString("", 0)] != null
                    && (dictionary[PdfNamedAction.GetString("", 0)] as PdfString).Value == fieldOrSignatureName)
                    return signatureField;
            }
            return null;
        }

        /// <summary>
        /// Checks whether the document is certified.
        /// </summary>
        internal bool HasCertification()
        {
            // Returns true as soon as a signature field's reference array holds a dictionary whose
            // string entry equals a fixed value. Otherwise it falls back to the catalog dictionary
            // containing a given key.
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.GetString("", 12));

            // Only signature fields whose dictionary has the reference key are examined. The
            // foreach casts each element of the dereferenced array to PdfDictionary.
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary dictionary = signatureField.Dictionary;
                if (!dictionary.ContainsKey(PdfNamedAction.GetString("", 12)))
                    continue;

                PdfArray references = PdfCrossTable.Dereference(dictionary[PdfNamedAction.GetString("", 12)]) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey(PdfNamedAction.GetString("", 12))
                        && (PdfCrossTable.Dereference(reference[PdfNamedAction.GetString("", 12)]) as PdfString).Value == PdfNamedAction.GetString("", 12))
                        return true;
                }
            }

            // This runs only when no field matched, and it is false when the catalog entry is
            // missing or is not a dictionary.
            PdfDictionary permissions = PdfCrossTable.Dereference(Catalog[PdfNamedAction.GetString("", 12)]) as PdfDictionary;
            return permissions != null && permissions.ContainsKey(PdfNamedAction.GetString("", 12));
        }

        /// <summary>
        /// Removes the certification of the document.
        /// </summary>
        internal void RemoveCertification()
        {
            // Removes each signature field whose reference array has a dictionary with the
            // matching string. It then deletes the key from the dictionary held in the catalog.
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.GetString("", 7));

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary dictionary = signatureField.Dictionary;
                if (!dictionary.ContainsKey(PdfNamedAction.GetString("", 7)))
                    continue;

                PdfArray references = PdfCrossTable.Dereference(dictionary[PdfNamedAction.GetString("", 7)]) as PdfArray;
                // A field is removed once for each matching reference it holds.
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey(PdfNamedAction.GetString("", 7))
                        && (PdfCrossTable.Dereference(reference[PdfNamedAction.GetString("", 7)]) as PdfString).Value == PdfNamedAction.GetString("", 7))
                        form.FieldsWidget.Remove(signatureField);
                }
            }

            PdfDictionary permissions = PdfCrossTable.Dereference(Catalog[PdfNamedAction.GetString("", 7)]) as PdfDictionary;
            if (permissions.ContainsKey(PdfNamedAction.GetString("", 7)))
                permissions.Remove(PdfNamedAction.GetString("", 7));
        }

        /// <summary>
        /// Matches by field dictionary string first, then by signature name. On a match it returns
        /// the next field in the collection cast to a signature field, which is null when that
        /// field is of another type. A match in the last position returns itself.
        /// </summary>
        private PdfSignatureFieldWidget GetSignatureWidget(PdfFormWidget form, string fieldOrSignatureName)
        {
            PdfSignatureFieldWidget signatureField = null;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary dictionary = signatureField.Dictionary;
                bool matches = dictionary != null
                    && dictionary[PdfNamedAction.GetString("", 13)] != null
                    && (dictionary[PdfNamedAction.GetString("", 13)] as PdfString).Value == fieldOrSignatureName;
                if (!matches)
                    matches = signatureField.Signature != null && signatureField.Signature.SignatureName == fieldOrSignatureName;

                if (matches)
                {
                    if (i != form.FieldsWidget.Count - 1)
                    {
                        return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                    }
                    return signatureField;
                }
            }
            // When nothing matches, this is the cast of the last field examined, which is null
            // when that field is not a signature field.
            return signatureField;
        }

        /// <summary>
        /// Gets the data of the signature with the given field or signature name.
        /// </summary>
        internal byte[] GetSignatureData(string fieldOrSignatureName)
        {
            // Same validation as VerifySignature. For the first field matching by dictionary
            // string or signature name, it returns the encoded signature; it returns null when no
            // field matches.
            if (fieldOrSignatureName == null || fieldOrSignatureName == "")
                throw new ArgumentException(PdfNamedAction.GetString("", 17));

            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.GetString("", 17));

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary dictionary = signatureField.Dictionary;
                bool matches = dictionary != null
                    && dictionary[PdfNamedAction.GetString("", 17)] != null
                    && (dictionary[PdfNamedAction.GetString("", 17)] as PdfString).Value == fieldOrSignatureName;
                if (!matches)
                    matches = signatureField.Signature != null && signatureField.Signature.SignatureName == fieldOrSignatureName;
                if (!matches)
                    continue;

                try
                {
                    PdfDictionary signature;
                    // The signature dictionary may be direct or referenced; both are resolved
                    // before encoding.
                    if (dictionary[PdfNamedAction.GetString("", 17)] is PdfReferenceHolder)
                        signature = (dictionary[PdfNamedAction.GetString("", 17)] as PdfReferenceHolder).Object as PdfDictionary;
                    else
                        signature = dictionary[PdfNamedAction.GetString("", 17)] as PdfDictionary;
                    return PdfSignatureContent.FromDictionary(signature).GetEncoded();
                }
                catch
                {
                    // Any failure while reading or encoding is rethrown as ArgumentException
                    // carrying the name.
                    throw new ArgumentException(string.Format(PdfNamedAction.GetString("", 17), fieldOrSignatureName));
                }
            }
            return null;
        }

        /// <summary>
        /// Matches only by the field dictionary string, not by signature name. It returns the raw
        /// bytes of a string entry in the signature dictionary for the first matching field, or
        /// null when none matches.
        /// </summary>
        internal byte[] GetContents(string fieldOrSignatureName)
        {
            if (fieldOrSignatureName == null || fieldOrSignatureName == "")
                throw new ArgumentException(PdfNamedAction.GetString("", 4));

            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.GetString("", 4));

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (signatureField == null)
                    continue;

                PdfDictionary dictionary = signatureField.Dictionary;
                // Fields whose dictionary lacks the string, or whose string differs from the name,
                // are skipped.
                if (dictionary == null
                    || dictionary[PdfNamedAction.GetString("", 4)] == null
                    || (dictionary[PdfNamedAction.GetString("", 4)] as PdfString).Value != fieldOrSignatureName)
                    continue;

                try
                {
                    PdfDictionary signature;
                    if (dictionary[PdfNamedAction.GetString("", 4)] is PdfReferenceHolder)
                        signature = (dictionary[PdfNamedAction.GetString("", 4)] as PdfReferenceHolder).Object as PdfDictionary;
                    else
                        signature = dictionary[PdfNamedAction.GetString("", 4)] as PdfDictionary;
                    return (signature[PdfNamedAction.GetString("", 4)] as PdfString).Bytes;
                }
                catch
                {
                    throw new ArgumentException(string.Format(PdfNamedAction.GetString("", 4), fieldOrSignatureName));
                }
            }
            return null;
        }

        /// <summary>
        /// The range array holds start and count pairs, and a trailing odd element is ignored. Each
        /// pair must lie inside m_stream, and the total count must not exceed its length; otherwise
        /// PdfException is raised.
        /// </summary>
        private byte[] GetByteRangeData(PdfArray range)
        {
            long sourceLength = m_stream.Length;
            long length = 0;
            for (int i = 0; i < range.Count / 2; i++)
            {
                int start = (range[2 * i] as PdfNumber).IntValue;
                int count = (range[2 * i + 1] as PdfNumber).IntValue;
                if (start < 0 || count < 0 || (long)start + count > sourceLength)
                    throw new PdfException("The byte range lies outside the document.");
                length += count;
            }
            if (length > sourceLength)
                throw new PdfException("The byte range lies outside the document.");

            // The result buffer is the sum of all counts. For [0, 100, 200, 50] on a 250-byte
            // source it is 150 bytes long.
            byte[] data = new byte[length];
            int offset = 0;
            // Each span is read from its start position. With [0, 100, 200, 50], the first span
            // fills bytes 0 to 99, and the second, read from source position 200, fills bytes 100
            // to 149.
            for (int i = 0; i < range.Count / 2; i++)
            {
                ReadSource(data, (range[2 * i] as PdfNumber).IntValue, offset, (range[2 * i + 1] as PdfNumber).IntValue);
                offset = (range[2 * i + 1] as PdfNumber).IntValue;
            }
            return data;
        }

        /// <summary>
        /// Seeks to start, reads up to count bytes into buffer at offset, then restores the
        /// previous stream position. It returns the number of bytes actually read.
        /// </summary>
        private int ReadSource(byte[] buffer, int start, int offset, int count)
        {
            long position = m_stream.Position;
            m_stream.Seek(start, SeekOrigin.Begin);
            int read = m_stream.Read(buffer, offset, count);
            m_stream.Seek(position, SeekOrigin.Begin);
            return read;
        }

        /// <summary>
        /// Creates a new attachment collection for the document.
        /// </summary>
        public PdfAttachmentCollection CreateAttachments()
        {
            // Replaces any cached attachments, makes sure the catalog has a names dictionary, and
            // installs the new empty collection as its embedded files.
            m_attachments = new PdfAttachmentCollection();
            Catalog.CreateNamesIfNotExists();
            Catalog.Names.EmbeddedFiles = m_attachments;
            return m_attachments;
        }

        /// <summary>
        /// Creates a new bookmark collection for the document.
        /// </summary>
        public PdfBookmarkCollection CreateBookmarks()
        {
            // Replaces any cached bookmarks with an empty collection and overwrites the catalog
            // entry with a reference to it.
            m_bookmarks = new PdfBookmarkCollection();
            Catalog.SetValue(PdfNamedAction.GetString("", 1), new PdfReferenceHolder(m_bookmarks));
            return m_bookmarks;
        }

        /// <summary>
        /// Saves the document to the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public override void Save(Stream stream)
        {
            using (PdfWriter writer = new PdfWriter(stream))
            {
                // PrepareSave runs before the save mode is chosen.
                PrepareSave();

                // An incremental update requires four things. The security state must match how
                // the document was loaded. The encryptor must be unchanged when the document is
                // encrypted. FileStructure.IncrementalUpdate must be set. The header version must
                // still equal FileStructure.Version; for example, a 1.4 file saved with Version
                // set to 1.7 is fully rewritten.
                bool incremental = Security.Enabled == m_encrypted
                    && (!m_encrypted || !Security.Encryptor.Changed())
                    && FileStructure.IncrementalUpdate
                    && ReadVersion(false) == FileStructure.Version;

                if (incremental)
                {
                    // The original bytes are copied first, and WriteDocument then appends the
                    // update after them.
                    CopySource(writer);
                    WriteDocument(writer);
                }
                else
                {
                    // The full rewrite uses a new cross table built from the same objects and
                    // encrypt dictionary but without the source stream. The finally block restores
                    // the original table even when writing throws.
                    PdfCrossTable crossTable = CrossTable;
                    base.SetCrossTable(new PdfCrossTable(crossTable.Objects, crossTable.EncryptDictionary));
                    CrossTable.SetDocument(this);
                    try
                    {
                        WriteDocument(writer);
                    }
                    finally
                    {
                        base.SetCrossTable(crossTable);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the specified fields to the document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page the fields are added to.</param>
        /// <param name="xfafields">The fields to be added.</param>
        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> xfafields)
        {
            int i, count;
            PdfField field;

            // A form is created only when there are fields to add and Form returns null. An empty
            // list changes nothing.
            if (xfafields.Count > 0 && Form == null)
                CreateForm();

            for (i = 0, count = xfafields.Count; i < count; i++)
            {
                field = xfafields[i];

                // Each field is added to the form together with the page passed in.
                Form.Fields.Add(field, page);
            }

        }

        /// <summary>
        /// Clones the page.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        ///<param name="references">The references.</param>
        internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> references)
        {
            // Delegates to the page collection, which copies the page and its references into the
            // target document.
            PdfPageBase result = Pages.ClonePage(document, page, references);
            return result;
        }

        /// <summary>
        /// Gets the form.
        /// </summary>
        /// <returns></returns>
        internal override PdfForm GetForm()
        {
            // Makes sure a form exists before returning it, creating an empty one through
            // CreateForm when none was found.
            PdfFormWidget formWidget = Form as PdfFormWidget;
            if (formWidget == null)
                CreateForm();
            return Form;
        }
        #region Clone overrides

        /// <summary>
        /// Disposes resources.
        /// </summary>
        public override void Dispose()
        {
            //Close resources.
            Dispose(true);

            // Finalization is suppressed only after the resources have been released.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The explicit interface member forwards to the public Dispose, so both paths share the
        /// same guard.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        /// <summary>
        /// Closes resources.
        /// </summary>
        /// <param name="close">Close flag.</param>
        private void Dispose(bool close)
        {
            // Later calls return at once, so a second Dispose, or the finalizer after Dispose,
            // does nothing.
            if (m_disposed)
                return;

            m_disposed = true;
            // Page renderers are disposed only on an explicit Dispose; the finalizer path passes
            // false and skips them.
            if (close && Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    PdfPageRenderer renderer = page.RenderPage;
                    if (renderer != null)
                        renderer.Dispose();
                }
            }

            // Only streams created from a path or byte array are closed here. A caller-supplied
            // stream stays open.
            if (m_openFromArray && m_stream != null)
            {
                m_stream.Close();
                m_stream.Dispose();
            }

            // Clears the cached stream, form, pages and bookmarks, so the object holds no
            // references to them afterwards.
            m_stream = null;
            m_form = null;
            MPages = null;
            m_bookmarks = null;
        }

        /// <summary>
        /// Closes all associated resources.
        /// </summary>
        public override void Close(bool write)
        {
            // Clears the sections, lets the base class close, then disposes. ReadSecurity also
            // calls this when the password check fails during construction.
            m_sections = null;
            base.Close(write);
            Dispose();
        }

        /// <summary>
        /// Creates a shallow copy of the document.
        /// </summary>
        public override object Clone()
        {
            // The copy shares the source stream, cross table and cached wrappers with the
            // original. Disposing either copy closes that shared stream when it came from a path
            // or array.
            return MemberwiseClone();
        }
        #endregion

        internal void WritePageLabels()
        {
            // Makes sure the catalog holds the labels dictionary, then replaces its numbers array
            // on every call, so old labels never accumulate.
            PdfDictionary labels = Catalog[PdfNamedAction.GetString("", 6)] as PdfDictionary;
            if (labels == null)
            {
                labels = new PdfDictionary();
                Catalog.SetProperty(PdfNamedAction.GetString("", 6), labels);
            }

            PdfArray numbers = new PdfArray();
            labels.SetProperty(PdfNamedAction.GetString("", 6), numbers);
            // Each direct kid of the page tree root is treated as one section. m_pageNumbers[i]
            // gives its label, or a default PdfPageNumber when the entry is null.
            IPdfPrimitive pagesEntry = Catalog[PdfNamedAction.GetString("", 6)];
            PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
            PdfArray kids = pages[PdfNamedAction.GetString("", 6)] as PdfArray;

            int pageIndex = 0;
            for (int i = 0; i < kids.Count; i++)
            {
                PdfPageNumber pageNumber = m_pageNumbers[i];
                if (pageNumber == null)
                    pageNumber = new PdfPageNumber();

                // Pairs of start index and label are written. With kids holding 3 and 2 pages, the
                // array becomes [0, label0, 3, label1].
                numbers.Add(new PdfNumber(pageIndex));
                PdfReferenceHolder kid = kids[i] as PdfReferenceHolder;
                PdfDictionary section = CrossTable.GetObject(kid) as PdfDictionary;
                PdfArray sectionKids = section[PdfNamedAction.GetString("", 6)] as PdfArray;
                pageIndex += sectionKids.Count;
                numbers.Add(((IPdfWrapper)pageNumber).Element);
            }
        }

        private void Load(Stream stream)
        {
            // The stream must be readable and seekable, because the cross table and later readers
            // move around in it.
            if (!stream.CanRead || !stream.CanSeek)
                throw new ArgumentException(PdfNamedAction.GetString("", 6), PdfNamedAction.GetString("", 6));

            // The source stream and object collection are set up before the cross table, which is
            // bound to this document before anything is parsed.
            m_stream = stream;
            PdfMainObjectCollection objects = new PdfMainObjectCollection();
            base.SetMainObjectCollection(objects);
            m_sections = new PdfSectionCollection(this);
            PdfCrossTable crossTable = new PdfCrossTable(stream);
            crossTable.SetDocument(this);
            base.SetCrossTable(crossTable);
            // ReadSecurity runs before ReadCatalog, so the cross table already holds the encryptor
            // when the catalog is read. SyncDocumentInformation in turn needs m_encrypted and
            // Catalog.
            m_encrypted = ReadSecurity();
            base.SetCatalog(ReadCatalog());
            SyncDocumentInformation();
            // The version is read last but one. It may switch off incremental update in
            // FileStructure before any save.
            ReadFileVersion();
            ReadStructureInfo();
        }

        private void ReadStructureInfo()
        {
            // Copies a boolean from a dictionary in the catalog into FileStructure.TaggedPdf, only
            // when both the dictionary and the key exist.
            PdfDictionary markInfo = CrossTable.DocumentCatalog[PdfNamedAction.GetString("", 18)] as PdfDictionary;
            if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.GetString("", 18)))
            {
                PdfBoolean marked = markInfo[PdfNamedAction.GetString("", 18)] as PdfBoolean;
                FileStructure.TaggedPdf = marked.Value;
            }
        }

        private void ReadFileVersion()
        {
            // Passing true lets one header version turn off incremental updates for the whole
            // document.
            FileStructure.Version = ReadVersion(true);
        }

        private PdfVersion ReadVersion(bool updateStructure)
        {
            // Defaults to 1.5 when the header is not recognised. Reading starts at position 0 of
            // the source stream, and the first token must start with a fixed marker.
            PdfVersion version = PdfVersion.Version1_5;
            PdfReader reader = new PdfReader(m_stream);
            reader.Position = 0L;
            string token = reader.GetNextToken();
            if (token.StartsWith(PdfNamedAction.GetString("", 12)))
            {
                token = reader.GetNextToken();
                if (token != null)
                {
                    if (token == PdfNamedAction.GetString("", 12))
                        version = PdfVersion.Version1_0;
                    else if (token == PdfNamedAction.GetString("", 12))
                        version = PdfVersion.Version1_1;
                    else if (token == PdfNamedAction.GetString("", 12))
                    {
                        version = PdfVersion.Version1_2;
                        // Only the load-time call can clear IncrementalUpdate; Save calls with
                        // false, so its version comparison has no side effect.
                        if (updateStructure)
                            FileStructure.IncrementalUpdate = false;
                    }
                    else if (token == PdfNamedAction.GetString("", 12))
                        version = PdfVersion.Version1_3;
                    else if (token == PdfNamedAction.GetString("", 12))
                        version = PdfVersion.Version1_4;
                    else if (token == PdfNamedAction.GetString("", 12))
                        version = PdfVersion.Version1_5;
                    else if (token == PdfNamedAction.GetString("", 12))
                        version = PdfVersion.Version1_6;
                    else if (token == PdfNamedAction.GetString("", 12))
                        version = PdfVersion.Version1_7;
                }
            }
            return version;
        }

        private PdfCatalog ReadCatalog()
        {
            // Wraps the raw catalog dictionary and re-registers its reference with the wrapper.
            // The catalog entries are then checked for the template flag.
            PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
            PdfObjects.ReregisterReference(CrossTable.DocumentCatalog, catalog);
            CheckCatalogEntries(catalog);
            return catalog;
        }

        private void CheckCatalogEntries(PdfDictionary catalog)
        {
            // Each entry may be a direct dictionary or a reference; both are resolved. The second
            // check is skipped once the first has set IsTemplateDocument.
            if (catalog.ContainsKey(PdfNamedAction.GetString("", 10)))
            {
                PdfDictionary entry;
                if (catalog[PdfNamedAction.GetString("", 10)] is PdfReferenceHolder)
                    entry = (catalog[PdfNamedAction.GetString("", 10)] as PdfReferenceHolder).Object as PdfDictionary;
                else
                    entry = catalog[PdfNamedAction.GetString("", 10)] as PdfDictionary;

                if (entry != null
                    && (entry.ContainsKey(PdfNamedAction.GetString("", 10)) || entry.ContainsKey(PdfNamedAction.GetString("", 10))))
                    IsTemplateDocument = true;
            }

            if (IsTemplateDocument)
                return;

            if (catalog.ContainsKey(PdfNamedAction.GetString("", 10)))
            {
                PdfDictionary entry;
                if (catalog[PdfNamedAction.GetString("", 10)] is PdfReferenceHolder)
                    entry = (catalog[PdfNamedAction.GetString("", 10)] as PdfReferenceHolder).Object as PdfDictionary;
                else
                    entry = catalog[PdfNamedAction.GetString("", 10)] as PdfDictionary;

                if (entry != null
                    && (entry.ContainsKey(PdfNamedAction.GetString("", 10)) || entry.ContainsKey(PdfNamedAction.GetString("", 10))))
                    IsTemplateDocument = true;
            }
        }

        private void SyncDocumentInformation()
        {
            PdfDictionary info = null;
            // The trailer entry may be a reference or a direct object. A direct object is wrapped
            // in a new holder so that both forms go through Dereference.
            IPdfPrimitive infoEntry = CrossTable.Trailer[PdfNamedAction.GetString("", 15)];
            if (infoEntry != null)
            {
                if (infoEntry is PdfReferenceHolder)
                    info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
                else
                    info = PdfCrossTable.Dereference(new PdfReferenceHolder(infoEntry)) as PdfDictionary;
            }

            // Only encrypted documents with XMP metadata are synced. Each information entry that
            // exists is overwritten with the matching non-empty XMP value when the two differ.
            if (info != null && m_encrypted && Catalog.Metadata != null)
            {
                XmpMetadata metadata = Catalog.Metadata;

                if (info.ContainsKey(PdfNamedAction.GetString("", 15))
                    && metadata.PDFSchema != null
                    && metadata.PDFSchema.Producer != string.Empty
                    && metadata.PDFSchema.Producer != (info[PdfNamedAction.GetString("", 15)] as PdfString).Value)
                    info.SetProperty(PdfNamedAction.GetString("", 15), new PdfString(metadata.PDFSchema.Producer));

                if (info.ContainsKey(PdfNamedAction.GetString("", 15))
                    && metadata.DublinCoreSchema.Creator.Items != null
                    && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                    && metadata.DublinCoreSchema.Creator.Items[0] != (info[PdfNamedAction.GetString("", 15)] as PdfString).Value)
                    info.SetProperty(PdfNamedAction.GetString("", 15), new PdfString(metadata.DublinCoreSchema.Creator.Items[0]));

                if (info.ContainsKey(PdfNamedAction.GetString("", 15))
                    && metadata.DublinCoreSchema != null
                    && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                    && metadata.DublinCoreSchema.Title.DefaultText != (info[PdfNamedAction.GetString("", 15)] as PdfString).Value)
                    info.SetProperty(PdfNamedAction.GetString("", 15), new PdfString(metadata.DublinCoreSchema.Title.DefaultText));

                if (info.ContainsKey(PdfNamedAction.GetString("", 15))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.CreatorTool != string.Empty
                    && metadata.BasicSchema.CreatorTool != (info[PdfNamedAction.GetString("", 15)] as PdfString).Value)
                    info.SetProperty(PdfNamedAction.GetString("", 15), new PdfString(metadata.BasicSchema.CreatorTool));

                // Dates are compared by their default string form but written with a specific
                // format string.
                if (info.ContainsKey(PdfNamedAction.GetString("", 15))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                    && metadata.BasicSchema.CreateDate.ToString() != (info[PdfNamedAction.GetString("", 15)] as PdfString).Value)
                    info.SetProperty(PdfNamedAction.GetString("", 15),
                        new PdfString(metadata.BasicSchema.CreateDate.ToString(PdfNamedAction.GetString("", 15))));

                if (info.ContainsKey(PdfNamedAction.GetString("", 15))
                    && metadata.BasicSchema != null
                    && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                    && metadata.BasicSchema.ModifyDate.ToString() != (info[PdfNamedAction.GetString("", 15)] as PdfString).Value)
                    info.SetProperty(PdfNamedAction.GetString("", 15),
                        new PdfString(metadata.BasicSchema.ModifyDate.ToString(PdfNamedAction.GetString("", 15))));
            }

            // Pre-fills m_documentInformation, so the DocumentInformation getter reuses this
            // wrapper instead of building another.
            if (info != null)
            {
                m_documentInformation = new PdfDocumentInformation(info, Catalog);
                PdfObjects.ReregisterReference(info, ((IPdfWrapper)m_documentInformation).Element);
            }
        }

        private bool ReadSecurity()
        {
            bool encrypted = false;
            PdfDictionary trailer = CrossTable.Trailer;
            PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;
            if (encryptDictionary != null)
            {
                // A missing password is tried as an empty string.
                if (m_password == null)
                    m_password = string.Empty;

                IPdfPrimitive idEntry = trailer[PdfNamedAction.GetString("", 5)];
                // An encrypted document without the trailer ID entry raises PdfDocumentException.
                // The first element of that array is the document ID used in the password check.
                if (idEntry == null)
                    throw new PdfDocumentException(PdfNamedAction.GetString("", 5));

                PdfArray ids = idEntry as PdfArray;
                PdfString documentId = ids[0] as PdfString;
                encrypted = true;
                PdfEncryptor encryptor = new PdfEncryptor();
                // An optional boolean in the encrypt dictionary is copied to the encryptor before
                // the rest of the dictionary is read.
                if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfNamedAction.GetString("", 5)))
                    encryptor.EncryptMetadata = (encryptDictionary[PdfNamedAction.GetString("", 5)] as PdfBoolean).Value;
                encryptor.ReadFromDictionary(encryptDictionary);

                // On a wrong password the document is closed first, releasing its streams, and
                // then PdfDocumentException is thrown out of the constructor.
                if (!encryptor.CheckPassword(m_password, documentId))
                {
                    Close(true);
                    throw new PdfDocumentException(PdfNamedAction.GetString("", 5));
                }

                // After a successful check, the security object and the cross table both get the
                // same encryptor.
                encryptDictionary.SetEncrypted(false);
                PdfSecurity security = new PdfSecurity();
                security.Encryptor = encryptor;
                base.SetSecurity(security);
                CrossTable.SetEncryptor(encryptor);
            }
            // True only when the cross table had an encrypt dictionary and the password was
            // accepted.
            return encrypted;
        }

        private PdfDictionary GetFormDictionary()
        {
            PdfCatalog catalog = Catalog;
            // Returns the catalog's form dictionary, or null when the entry is missing or is not a
            // dictionary. Its fields array defaults to an empty one.
            PdfDictionary form = PdfCrossTable.Dereference(catalog[PdfNamedAction.GetString("", 0)]) as PdfDictionary;
            PdfArray fields = new PdfArray();
            if (form != null && form.ContainsKey(PdfNamedAction.GetString("", 0)))
                fields = form[PdfNamedAction.GetString("", 0)] as PdfArray;

            if (catalog.ContainsKey(PdfNamedAction.GetString("", 0)) && fields.Count == 0)
                form = PdfCrossTable.Dereference(catalog[PdfNamedAction.GetString("", 0)]) as PdfDictionary;

            return form;
        }

        private PdfDictionary GetAttachmentsDictionary()
        {
            PdfCatalog catalog = Catalog;
            // Null when the catalog has no such entry, which leaves the Attachments getter
            // returning null.
            PdfDictionary attachments = PdfCrossTable.Dereference(catalog[PdfNamedAction.GetString("", 6)]) as PdfDictionary;
            return attachments;
        }

        private void WriteDocument(PdfWriter writer)
        {
            // The writer is bound to this document, and page labels are refreshed, before the
            // cross table writes the objects. The DocumentSaved event is raised only after
            // writing.
            writer.Document = this;
            if (m_isPageNumberRef)
                WritePageLabels();

            CrossTable.Save(writer);
            DocumentSavedEventArgs args = new DocumentSavedEventArgs(writer);
            base.OnDocumentSaved(args);
        }

        private void CopySource(PdfWriter writer)
        {
            // Reads the whole source from position 0 into one buffer and writes it verbatim. The
            // incremental update that follows is appended after the original bytes.
            long length = m_stream.Length;
            byte[] data = new byte[length];
            m_stream.Position = 0L;
            m_stream.Read(data, 0, (int)length);
            writer.Write(data);
        }

        private Stream TrimStream(Stream stream)
        {
            // Copies the entire input from position 0, leaving its position at the end of what was
            // read.
            byte[] data = new byte[stream.Length];
            stream.Position = 0L;
            stream.Read(data, 0, data.Length);

            int end = data.Length - 1;
            // Walks back over trailing zero bytes. A 10-byte input ending in three zeros yields a
            // 7-byte copy.
            while (data[end] == 0)
                end--;

            byte[] trimmed = new byte[end + 1];
            Array.Copy(data, trimmed, end + 1);
            // The copy goes into a new MemoryStream, whose position is left at its end after the
            // write.
            MemoryStream result = new MemoryStream();
            result.Write(trimmed, 0, trimmed.Length);
            return result;
        }
    }
}
