/*
 * Opens an existing PDF from a file path, byte array or stream and exposes its catalog parts:
 * form, bookmarks, attachments, document information, page labels and conformance level. Open
 * builds the cross-reference table, checks encryption against the user password, then loads the
 * catalog, the information dictionary, the header version and the tagged flag, in that order. Most
 * parts are wrapped lazily on first access and registered back on the catalog so edits are written
 * on save. Save either appends an incremental update after the original bytes or rewrites the
 * whole document through a temporary cross table. The signature helpers find signature fields in
 * the form and read signed byte ranges from m_stream.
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
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

namespace LanvoDex
{
    internal partial class PdfDocumentEx : PdfDocumentBase, IDisposable
    {
        /// <summary>
        /// Gets or sets the flag raised while the catalog is loaded.
        /// </summary>
        internal bool HasDocumentActions
        {
            get
            {
                return m_hasDocumentActions;
            }
            set
            {
                // Only CheckDocumentActions raises this during Open, and nothing here resets it to
                // false.
                m_hasDocumentActions = value;
            }
        }

        /// <summary>
        /// Gets or sets the current page number.
        /// </summary>
        public override PdfPageNumber PageNumber
        {
            get
            {
                return m_pageNumber;
            }
            set
            {
                // The setter does not change m_pageNumber. It appends the value to labels, which
                // is created on first use, so each assignment adds one more label and the getter
                // keeps returning the old field.
                if (labels == null)
                    labels = new PdfPageNumberCollection();

                // Marks the labels as changed so that SaveDocument calls addPdfPageNumber to
                // rebuild the catalog's label array before writing.
                isLabelsUpdated = true;
                labels.Add(value);
            }
        }

        /// <summary>
        /// Gets or sets the password of the document.
        /// </summary>
        internal string Password
        {
            get
            {
                return m_password;
            }
            set
            {
                m_password = value;
            }
        }

        /// <summary>
        /// Gets the collection of embedded files.
        /// </summary>
        public override PdfAttachmentCollection Attachments
        {
            get
            {
                // The collection is built once from the catalog's dictionary. When the catalog has
                // none, the property returns null and the field stays null, so the lookup runs
                // again on the next read; CreateAttachments is the way to get an empty collection
                // instead.
                if (m_attachments == null)
                {
                    PdfDictionary dic = GetAttachmentsDictionary();
                    if (dic != null)
                    {
                        m_attachments = new PdfAttachmentCollection(dic, CrossTable);
                        // Registering the wrapper with the catalog ties the collection's edits to
                        // what the catalog writes on save.
                        Catalog.SetAttachments(m_attachments);
                    }
                }

                return m_attachments;
            }
        }

        /// <summary>
        /// Gets or sets the color space of the document.
        /// </summary>
        public override LanvoDex.Graphics.PdfColorSpace ColorSpace
        {
            get
            {
                // Only GrayScale, CMYK and RGB are reported as stored. Any other stored value
                // reads as RGB.
                if (_colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale || _colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK || _colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB)
                    return _colorSpace;
                return LanvoDex.Graphics.PdfColorSpace.RGB;
            }
            set
            {
                // The setter normalizes the same way: assigning any other enum value stores RGB.
                if (value == LanvoDex.Graphics.PdfColorSpace.GrayScale || value == LanvoDex.Graphics.PdfColorSpace.CMYK || value == LanvoDex.Graphics.PdfColorSpace.RGB)
                    _colorSpace = value;
                else
                    _colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a new form is created when the document has none.
        /// </summary>
        public bool AllowCreateForm
        {
            get
            {
                return m_allowCreateForm;
            }
            set
            {
                m_allowCreateForm = value;
            }
        }

        /// <summary>
        /// Gets PDF document interactive form.
        /// </summary>
        public override PdfForm Form
        {
            get
            {
                // The form is resolved once and cached in m_form. A null result is not cached, so
                // the lookup repeats on every read until a form exists.
                if (m_form == null)
                {
                    PdfDictionary formDictionary = GetFormDictionary();
                    if (formDictionary != null)
                    {
                        m_form = new PdfFormWidget(formDictionary, CrossTable);
                        Catalog.SetForm(m_form);
                        // When pages are not yet synchronized, every page that is a PdfPageWidget
                        // synchronizes its signatures against the form that was just loaded. Pages
                        // of other types are skipped.
                        if (!PdfPageBase.IsSynchronized)
                        {
                            PdfDocumentEx document = CrossTable.Document as PdfDocumentEx;
                            for (int i = 0; i < document.Pages.Count; i++)
                            {
                                PdfPageWidget page = document.Pages[i] as PdfPageWidget;
                                if (page != null)
                                    page.SynchronizeSignatures();
                            }
                        }
                    }
                    else if (AllowCreateForm)
                    {
                        // An empty form is created only when the document has no form dictionary
                        // and AllowCreateForm is set. Otherwise the property returns null.
                        m_form = new PdfFormWidget(CrossTable);
                        // The catalog holds a reference holder to the form rather than the form
                        // itself, so the form is written as an indirect object.
                        Catalog.SetEntry(PdfNamedAction.b("", 0), new PdfReferenceHolder((IPdfWrapper)m_form));
                        Catalog.SetForm(m_form);
                    }
                }
                return m_form;
            }
        }

        /// <summary>
        /// Gets the collection of bookmarks.
        /// </summary>
        public override PdfBookmarkCollection Bookmarks
        {
            get
            {
                if (m_bookmark == null)
                {
                    // When the catalog has the outline entry, its dictionary is wrapped. Otherwise
                    // CreateBookmarks adds an empty collection to the catalog, so just reading
                    // this property on a document without bookmarks changes what is saved.
                    if (Catalog.ContainsKey(PdfNamedAction.b("", 14)))
                    {
                        PdfDictionary dic = PdfCrossTable.Dereference(Catalog[PdfNamedAction.b("", 14)]) as PdfDictionary;
                        m_bookmark = new PdfBookmarkCollection(dic, CrossTable);
                        m_bookmark.CreateBookMarkDictionary();
                    }
                    else
                    {
                        m_bookmark = CreateBookmarks();
                    }
                }
                return m_bookmark;
            }
        }

        /// <summary>
        /// Gets or sets the conformance level of the document.
        /// </summary>
        public override PdfConformanceLevel ConformanceLevel
        {
            get
            {
                // A level found earlier or assigned through the setter is returned without
                // rescanning. None is not treated as a cached answer, so a document with no
                // detected level is scanned again on every read.
                if (m_conformanceLevel != PdfConformanceLevel.None)
                    return m_conformanceLevel;

                // The output-intent array is checked first. Items that are not dictionaries are
                // skipped, and the first intent whose subtype matches sets the level and ends the
                // loop.
                PdfArray outputIntents = Catalog[PdfNamedAction.b("", 6)] as PdfArray;
                if (outputIntents != null)
                {
                    for (int i = 0; i < outputIntents.Count; i++)
                    {
                        PdfDictionary intent = outputIntents[i] as PdfDictionary;
                        if (intent == null)
                            continue;

                        PdfName subtype = intent[PdfNamedAction.b("", 6)] as PdfName;
                        if (subtype.Value == PdfNamedAction.b("", 6))
                        {
                            m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }

                        // The second level also needs a matching string in the document
                        // information dictionary. A matching subtype alone is not enough.
                        if (subtype.Value == PdfNamedAction.b("", 6)
                            && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 6)))
                        {
                            PdfString eString = DocumentInformation.Dictionary[PdfNamedAction.b("", 6)] as PdfString;
                            if (eString.Value == PdfNamedAction.b("", 6))
                            {
                                m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }

                // XMP metadata is consulted when there are no output intents, or when they
                // suggested A1B. In the second case A1B survives only if the XMP confirms it;
                // otherwise the level falls back to None.
                if (outputIntents == null || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    string Name = PdfNamedAction.b("", 6);
                    string property_Name = PdfNamedAction.b("", 6);
                    XmlElement root = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool found = false;

                    // Walks two levels below the XMP root. A grandchild matches either through two
                    // attributes with the expected values or through child elements with the
                    // expected inner text. The first match sets A1B, and the found flag breaks
                    // both loops.
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            XmlAttribute xAttribute = childNode.Attributes[Name];
                            XmlAttribute xProperty = childNode.Attributes[property_Name];

                            bool byAttributes = xAttribute != null && xProperty != null
                                && xAttribute.Value == PdfNamedAction.b("", 6)
                                && xProperty.Value == PdfNamedAction.b("", 6);
                            bool byElements = childNode.InnerXml.Contains(PdfNamedAction.b("", 6))
                                && childNode[Name].InnerText == PdfNamedAction.b("", 6)
                                && childNode[property_Name].InnerText == PdfNamedAction.b("", 6);

                            if (byAttributes || byElements)
                            {
                                m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                                found = true;
                                break;
                            }
                        }
                        if (found)
                            break;
                    }

                    // Also clears an A1B that came only from the output intents when the XMP has
                    // no match.
                    if (!found)
                        m_conformanceLevel = PdfConformanceLevel.None;
                }

                return m_conformanceLevel;
            }
            set
            {
                m_conformanceLevel = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LanvoDex.PdfDocumentEx"/> class.
        /// </summary>
        /// <param name="fileName">Name of the PDF document.</param>
        public PdfDocumentEx(string fileName)
            : this(CreateFileStream(fileName), true)
        {
            // Set after the chained constructor has copied and opened the data. It tells Dispose
            // to close m_stream.
            m_isNewDoc = true;
            // Kept so that the parameterless Save also writes the result back to this path.
            m_filename = fileName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LanvoDex.PdfDocumentEx"/> class.
        /// </summary>
        /// <param name="fileName">Name of the PDF document.</param>
        /// <param name="password">Password of the PDF document.</param>
        public PdfDocumentEx(string fileName, string password)
            : this(CreateFileStream(fileName), password)
        {
            // The chained constructor opens the file stream directly instead of a copy, so the
            // file stays open as m_stream until Dispose closes it.
            m_isNewDoc = true;
            Password = password;
            m_filename = fileName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LanvoDex.PdfDocumentEx"/> class.
        /// </summary>
        /// <param name="document">byte array.</param>
        public PdfDocumentEx(byte[] document)
            : this(CreateMemoryStream(document), true)
        {
            // m_stream here is the trimmed in-memory copy, which Dispose closes because this flag
            // is set.
            m_isNewDoc = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LanvoDex.PdfDocumentEx"/> class.
        /// </summary>
        /// <param name="document">byte array.</param>
        /// <param name="password">Password of the PDF document.</param>
        public PdfDocumentEx(byte[] document, string password)
            : this(CreateMemoryStream(document), password)
        {
            Password = password;
            m_isNewDoc = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LanvoDex.PdfDocumentEx"/> class.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <param name="closeStream">Whether the input stream is disposed after it has been copied.</param>
        private PdfDocumentEx(Stream stream, bool closeStream)
        {
            // m_contents is a separate buffer that the parameterless Save fills with a full
            // rendering before writing to m_stream.
            m_contents = new MemoryStream();
            if (stream == null)
                throw new ArgumentNullException("stream");

            // The copy drops trailing zero bytes and is left positioned at its end. Open only
            // checks that it can read and seek.
            Stream copy = CopyContents(stream);
            // Only the file and byte-array constructors pass true. Closing the source after
            // copying releases the file handle, so Save can later reopen the file by its path.
            if (closeStream)
                stream.Dispose();//释放文件对文件的引用
            Open(copy);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LanvoDex.PdfDocumentEx"/> class.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        public PdfDocumentEx(Stream stream)
        {
            m_contents = new MemoryStream();
            if (stream == null)
                throw new ArgumentNullException("stream");

            // The caller's stream is copied, and the caller still owns it and must close it. The
            // document works only on the copy.
            Stream copy = CopyContents(stream);
            Open(copy);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LanvoDex.PdfDocumentEx"/> class.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <param name="password">Password of the PDF document.</param>
        public PdfDocumentEx(Stream stream, string password)
        {
            // Unlike the other public stream constructor, this one opens the caller's stream as it
            // is, without copying. The stream must stay open, readable and seekable for the
            // document's lifetime.
            m_contents = new MemoryStream();
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (password == null)
                throw new ArgumentNullException("stream");
            // Stored before Open because CheckEncryption tests this password against the
            // encryption dictionary while the document loads.
            m_userPassword = password;

            Open(stream);
        }

        /// <summary>
        /// The finalizer runs Dispose(false), which skips page render content but still closes
        /// m_stream when m_isNewDoc is set.
        /// </summary>
        ~PdfDocumentEx()
        {
            Dispose(false);
        }

        /// <summary>
        /// Throws for a null path or a file that does not exist. Otherwise it returns a readable
        /// stream, writable when possible.
        /// </summary>
        private static Stream CreateFileStream(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 4));
            if (!File.Exists(fileName))
                throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));

            FileInfo info = new FileInfo(fileName);
            // A file with the read-only attribute is opened for reading only, so the read/write
            // attempt below is never made.
            bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
            if (readOnly)
                return info.OpenRead();

            Stream stream;
            try
            {
                // Read/write access with shared read lets Save write back later. If this open
                // throws IOException, for example because another process holds the file, the
                // method falls back to a read-only stream.
                stream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                stream = info.OpenRead();
            }
            return stream;
        }

        private static Stream CreateMemoryStream(byte[] document)
        {
            if (document == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 2));

            // MemoryStream wraps the caller's array without copying it. The constructor copies the
            // bytes out right away and then disposes this wrapper.
            MemoryStream stream = new MemoryStream(document);
            return stream;
        }

        /// <summary>
        /// Saves the document back to its source stream and, when it was opened from a file, to that file.
        /// </summary>
        public void Save()
        {
            // The whole document is first rendered into m_contents by the stream overload. The
            // result then goes to m_stream, which must be writable or a PdfException is thrown.
            Save((Stream)m_contents);
            if (!m_stream.CanWrite)
                throw new PdfException(PdfNamedAction.b("", 1));

            using (PdfWriter writer = new PdfWriter(m_stream))
            {
                // With incremental update on, the writer moves to the end of m_stream and only the
                // update is appended. Otherwise it rewinds to offset zero and the stream overload
                // rewrites the full document over m_stream.
                if (FileStructure.IncrementalUpdate)
                {
                    writer.Position = writer.Length;
                    SaveDocument(writer);
                }
                else
                {
                    writer.Position = 0L;
                    Save(m_stream);
                }

                // When the document came from a path, all of m_stream is copied to that file from
                // its start. The length is cast to int, so this step handles at most int.MaxValue
                // bytes.
                if (!string.IsNullOrEmpty(m_filename))
                {
                    using (FileStream file = new FileStream(m_filename, FileMode.Open, FileAccess.Write))
                    {
                        int length = (int)m_stream.Length;
                        m_stream.Position = 0L;
                        byte[] data = new byte[length];
                        m_stream.Read(data, 0, length);
                        file.Write(data, 0, length);
                        file.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Creates an empty interactive form when the document has none.
        /// </summary>
        public void CreateForm()
        {
            // Checks only the cached m_form field, not the catalog. The new empty form is stored
            // in the catalog through a reference holder and registered with it, like the lazy path
            // of the Form property.
            if (m_form == null)
            {
                m_form = new PdfFormWidget(CrossTable);
                Catalog.SetEntry(PdfNamedAction.b("", 18), new PdfReferenceHolder((IPdfWrapper)m_form));
                Catalog.SetForm(m_form);
            }
        }

        /// <summary>
        /// Finds the named signature field, resolves its signature dictionary and verifies bytes
        /// read from m_stream with the handler that PdfSignatureHandler.Create picks for that
        /// dictionary. If the field after it in the form has a name entry different from
        /// signatureName, the byte range is taken from that next field's dictionary instead of from
        /// the signature.
        /// </summary>
        internal override bool VerifySignature(string signatureName)
        {
            if (signatureName == null || signatureName == "")
                throw new ArgumentException(PdfNamedAction.b("", 4));

            PdfFormWidget form = (PdfFormWidget)Form;
            // A form that exists but has no fields is rejected before the search. A null or empty
            // name was rejected above.
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.b("", 4));

            PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
            if (field == null)
                throw new ApplicationException(string.Format(PdfNamedAction.b("", 4), signatureName));

            PdfDictionary fieldDictionary = field.Dictionary;
            bool result;
            try
            {
                PdfDictionary signature;
                // The signature value may be an indirect reference or an inline dictionary, so
                // both are resolved. A missing value gives false rather than an exception.
                if (fieldDictionary[PdfNamedAction.b("", 4)] is PdfReferenceHolder)
                    signature = (fieldDictionary[PdfNamedAction.b("", 4)] as PdfReferenceHolder).Object as PdfDictionary;
                else
                    signature = fieldDictionary[PdfNamedAction.b("", 4)] as PdfDictionary;

                if (signature == null)
                {
                    result = false;
                }
                else
                {
                    // A second key is tried when the first does not hold a byte-range array.
                    PdfArray byteRange = signature[PdfNamedAction.b("", 4)] as PdfArray;
                    if (byteRange == null)
                        byteRange = signature[PdfNamedAction.b("", 4)] as PdfArray;

                    byte[] signedData = ReadByteRange(byteRange);
                    PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
                    PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;

                    // Only a next field whose name entry exists and differs from signatureName
                    // switches the byte range. When the named field is last,
                    // FindNextSignatureField returns that field itself, so its own range is used.
                    if (nextDictionary != null
                        && nextDictionary[PdfNamedAction.b("", 4)] != null
                        && (nextDictionary[PdfNamedAction.b("", 4)] as PdfString).Value != signatureName)
                    {
                        PdfArray nextByteRange = nextDictionary[PdfNamedAction.b("", 4)] as PdfArray;
                        if (nextByteRange == null)
                            nextByteRange = nextDictionary[PdfNamedAction.b("", 4)] as PdfArray;

                        byte[] data = ReadByteRange(nextByteRange);
                        result = PdfSignatureHandler.Create(signature).Verify(data);
                    }
                    else
                    {
                        result = PdfSignatureHandler.Create(signature).Verify(signedData);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while resolving or verifying, such as a missing byte range or a cast
                // error, becomes an ArgumentException that carries the signature name.
                throw new ArgumentException(string.Format(PdfNamedAction.b("", 4), signatureName));
            }
            return result;
        }

        /// <summary>
        /// Returns the first signature field whose loaded Signature has the name or whose
        /// dictionary's name entry equals it. When nothing matches, the loop variable is returned:
        /// the last field in the list cast to a signature field, which is null if that field is of
        /// another type.
        /// </summary>
        private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
        {
            PdfSignatureFieldWidget field = null;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                PdfDictionary dictionary = field.Dictionary;
                // The loaded Signature object is checked before the raw dictionary entry. The
                // dictionary check applies when the field has no Signature or its name differs.
                if (field.Signature != null && field.Signature.SignatureName == signatureName)
                    return field;

                if (dictionary != null
                    && dictionary[PdfNamedAction.b("", 8)] != null
                    && (dictionary[PdfNamedAction.b("", 8)] as PdfString).Value == signatureName)
                    return field;
            }
            return field;
        }

        /// <summary>
        /// Returns whether a signature field certifies the document.
        /// </summary>
        internal bool IsCertified()
        {
            // Returns true as soon as any signature field has a reference entry whose transform
            // value matches. Otherwise it falls back to the catalog's permissions dictionary and
            // returns true only when that dictionary exists and holds the expected key.
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.b("", 11));

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                PdfDictionary dictionary = field.Dictionary;
                if (!dictionary.ContainsKey(PdfNamedAction.b("", 11)))
                    continue;

                PdfArray references = PdfCrossTable.Dereference(dictionary[PdfNamedAction.b("", 11)]) as PdfArray;
                // foreach casts every array element to PdfDictionary, so an element of another
                // type throws InvalidCastException. Elements that are dictionaries are checked
                // after their entry is dereferenced.
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey(PdfNamedAction.b("", 11))
                        && (PdfCrossTable.Dereference(reference[PdfNamedAction.b("", 11)]) as PdfString).Value == PdfNamedAction.b("", 11))
                    {
                        return true;
                    }
                }
            }

            // Reached only when no field certified the document. A missing permissions entry gives
            // false.
            PdfDictionary permissions = PdfCrossTable.Dereference(Catalog[PdfNamedAction.b("", 11)]) as PdfDictionary;
            if (permissions == null)
                return false;
            if (!permissions.ContainsKey(PdfNamedAction.b("", 11)))
                return false;
            return true;
        }

        /// <summary>
        /// Removes the certifying signature fields and the certification entry of the catalog.
        /// </summary>
        internal void RemoveCertification()
        {
            // Removes from the form each signature field whose reference array contains the
            // certifying entry. Afterwards the certification key is removed from the catalog's
            // permissions dictionary when that dictionary has it.
            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.b("", 2));

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                PdfDictionary dictionary = field.Dictionary;
                if (!dictionary.ContainsKey(PdfNamedAction.b("", 2)))
                    continue;

                PdfArray references = PdfCrossTable.Dereference(dictionary[PdfNamedAction.b("", 2)]) as PdfArray;
                foreach (PdfDictionary reference in references)
                {
                    if (reference.ContainsKey(PdfNamedAction.b("", 2))
                        && (PdfCrossTable.Dereference(reference[PdfNamedAction.b("", 2)]) as PdfString).Value == PdfNamedAction.b("", 2))
                    {
                        form.FieldsWidget.Remove(field);
                    }
                }
            }

            PdfDictionary permissions = PdfCrossTable.Dereference(Catalog[PdfNamedAction.b("", 2)]) as PdfDictionary;
            if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 2)))
                permissions.Remove(PdfNamedAction.b("", 2));
        }

        /// <summary>
        /// Matches the named field with the same two tests as FindSignatureField and returns the
        /// item right after it in the form's field list, cast to a signature field. For example,
        /// with fields [Sig1, Text, Sig2] and name Sig1, the Text item is returned as null. A named
        /// field that is last comes back itself, and with no match the last signature field
        /// examined, or null, is returned.
        /// </summary>
        private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
        {
            PdfSignatureFieldWidget field = null;
            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                PdfDictionary dictionary = field.Dictionary;
                bool matches = (dictionary != null
                        && dictionary[PdfNamedAction.b("", 11)] != null
                        && (dictionary[PdfNamedAction.b("", 11)] as PdfString).Value == signatureName)
                    || (field.Signature != null && field.Signature.SignatureName == signatureName);

                if (matches)
                {
                    if (i != form.FieldsWidget.Count - 1)
                        return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                    return field;
                }
            }
            return field;
        }

        /// <summary>
        /// Returns the certificate data of the named signature, or null when it is not found.
        /// </summary>
        internal byte[] GetSignatureCertificate(string signatureName)
        {
            // Returns the certificate data of the first field that matches by name entry or loaded
            // Signature name. Returns null when no field matches. Any error while resolving the
            // signature dictionary or reading the certificate is rethrown as ArgumentException
            // with the name.
            if (signatureName == null || signatureName == "")
                throw new ArgumentException(PdfNamedAction.b("", 16));

            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.b("", 16));

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                PdfDictionary dictionary = field.Dictionary;
                bool matches = (dictionary != null
                        && dictionary[PdfNamedAction.b("", 16)] != null
                        && (dictionary[PdfNamedAction.b("", 16)] as PdfString).Value == signatureName)
                    || (field.Signature != null && field.Signature.SignatureName == signatureName);
                if (!matches)
                    continue;

                byte[] certificate;
                try
                {
                    PdfDictionary signature;
                    if (dictionary[PdfNamedAction.b("", 16)] is PdfReferenceHolder)
                        signature = (dictionary[PdfNamedAction.b("", 16)] as PdfReferenceHolder).Object as PdfDictionary;
                    else
                        signature = dictionary[PdfNamedAction.b("", 16)] as PdfDictionary;

                    certificate = PdfSignatureHandler.Create(signature).GetCertificateData();
                }
                catch
                {
                    throw new ArgumentException(string.Format(PdfNamedAction.b("", 16), signatureName));
                }
                return certificate;
            }
            return null;
        }

        /// <summary>
        /// Returns the signature contents of the named signature, or null when it is not found.
        /// </summary>
        internal byte[] GetSignatureContents(string signatureName)
        {
            // Unlike GetSignatureCertificate, this method matches only on the field dictionary's
            // name entry, not on a loaded Signature object.
            if (signatureName == null || signatureName == "")
                throw new ArgumentException(PdfNamedAction.b("", 17));

            PdfFormWidget form = (PdfFormWidget)Form;
            if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
                throw new ApplicationException(PdfNamedAction.b("", 17));

            for (int i = 0; i < form.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (field == null)
                    continue;

                // Fields without a dictionary or without the name entry are skipped rather than
                // treated as errors.
                PdfDictionary dictionary = field.Dictionary;
                if (dictionary == null
                    || dictionary[PdfNamedAction.b("", 17)] == null
                    || (dictionary[PdfNamedAction.b("", 17)] as PdfString).Value != signatureName)
                    continue;

                byte[] contents;
                try
                {
                    PdfDictionary signature;
                    if (dictionary[PdfNamedAction.b("", 17)] is PdfReferenceHolder)
                        signature = (dictionary[PdfNamedAction.b("", 17)] as PdfReferenceHolder).Object as PdfDictionary;
                    else
                        signature = dictionary[PdfNamedAction.b("", 17)] as PdfDictionary;

                    contents = (signature[PdfNamedAction.b("", 17)] as PdfString).Bytes;
                }
                catch
                {
                    throw new ArgumentException(string.Format(PdfNamedAction.b("", 17), signatureName));
                }
                return contents;
            }
            return null;
        }

        /// <summary>
        /// The array holds pairs of start and length. The first pass checks each pair against
        /// m_stream's length and sums the lengths, so the buffer can be sized before any read.
        /// Example: [0 100 300 50] on a 400-byte stream passes, since 0+100 and 300+50 stay within
        /// 400, and gives a total of 150.
        /// </summary>
        private byte[] ReadByteRange(PdfArray byteRange)
        {
            long streamLength = m_stream.Length;
            long total = 0;
            // Halving the count means a trailing unpaired element is ignored.
            for (int i = 0; i < byteRange.Count / 2; i++)
            {
                PdfNumber start = byteRange[2 * i] as PdfNumber;
                PdfNumber count = byteRange[2 * i + 1] as PdfNumber;
                if (start == null || count == null)
                    throw new PdfDocumentException("Invalid byte range");

                // A negative start or length, or a range that ends past the stream, throws
                // PdfDocumentException before anything is read.
                long rangeStart = start.IntValue;
                long rangeLength = count.IntValue;
                if (rangeStart < 0 || rangeLength < 0 || rangeStart + rangeLength > streamLength)
                    throw new PdfDocumentException("Invalid byte range");

                total += rangeLength;
                if (total > streamLength)
                    throw new PdfDocumentException("Invalid byte range");
            }

            // The running total was checked against the stream length at each step, so the buffer
            // is never larger than the source stream.
            int length = (int)total;
            byte[] buffer = new byte[length];
            int offset = 0;
            for (int i = 0; i < byteRange.Count / 2; i++)
            {
                ReadBytes(buffer, (byteRange[2 * i] as PdfNumber).IntValue, offset, (byteRange[2 * i + 1] as PdfNumber).IntValue);
                offset = (byteRange[2 * i + 1] as PdfNumber).IntValue;
            }
            return buffer;
        }

        /// <summary>
        /// Seeks to the absolute position, reads into buffer at offset, then restores m_stream's
        /// previous position, so other readers of the shared stream keep their place. A single Read
        /// call is made and its count is returned, which can be less than count.
        /// </summary>
        private int ReadBytes(byte[] buffer, int position, int offset, int count)
        {
            long oldPosition = m_stream.Position;
            m_stream.Seek((long)position, SeekOrigin.Begin);
            int read = m_stream.Read(buffer, offset, count);
            m_stream.Seek(oldPosition, SeekOrigin.Begin);
            return read;
        }

        /// <summary>
        /// Creates a new, empty collection of embedded files.
        /// </summary>
        public PdfAttachmentCollection CreateAttachments()
        {
            // Replaces any cached collection with an empty one and, after Catalog.CreateNames,
            // registers it as the catalog names' embedded files.
            m_attachments = new PdfAttachmentCollection();
            Catalog.CreateNames();
            Catalog.Names.SetEmbeddedFiles(m_attachments);
            return m_attachments;
        }

        /// <summary>
        /// Creates a new, empty collection of bookmarks.
        /// </summary>
        public PdfBookmarkCollection CreateBookmarks()
        {
            // Replaces any cached collection and points the catalog's outline entry at the new one
            // through a reference holder.
            m_bookmark = new PdfBookmarkCollection();
            Catalog.SetEntry(PdfNamedAction.b("", 13), new PdfReferenceHolder((IPdfWrapper)m_bookmark));
            return m_bookmark;
        }

        /// <summary>
        /// Writes the complete document to the given stream. The parameterless Save uses this to
        /// fill m_contents and, when not incremental, to rewrite m_stream.
        /// </summary>
        public override void Save(Stream stream)
        {
            using (PdfWriter writer = new PdfWriter(stream))
            {
                PrepareForSave();
                // The incremental path is taken only when all of these hold: the security setting
                // matches the loaded encryption state, an encrypted document's encryptor has not
                // changed, incremental update is on, and the version re-read from the header
                // (GetVersion(false), which leaves IncrementalUpdate alone) still equals
                // FileStructure.Version. The original bytes are then copied and the update
                // appended.
                if (Security.Enabled == isEncrypted
                    && !(isEncrypted && Security.Encryptor.Changed)
                    && FileStructure.IncrementalUpdate
                    && GetVersion(false) == FileStructure.Version)
                {
                    CopyOriginalContents(writer);
                    SaveDocument(writer);
                }
                else
                {
                    // Otherwise a new cross table over the same source stream and encryption
                    // dictionary writes the full document.
                    PdfCrossTable crossTable = CrossTable;
                    CrossTable = new PdfCrossTable(crossTable.Stream, crossTable.EncryptionDictionary);
                    CrossTable.Document = this;
                    try
                    {
                        SaveDocument(writer);
                    }
                    finally
                    {
                        // The original table is restored in finally, so the document keeps working
                        // on its loaded objects even if saving throws.
                        CrossTable = crossTable;
                    }
                }
            }
        }

        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
        {
            // A form is created only when there are fields to add and none exists. Each field is
            // then added to the form together with the given page.
            if (fields.Count > 0 && Form == null)
                CreateForm();

            for (int i = 0, count = fields.Count; i < count; i++)
            {
                PdfField field = fields[i];
                Form.Fields.Add(field, page);
            }
        }

        internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays)
        {
            // Delegates to the page collection, which produces the copy for the target document.
            PdfPageBase clonedPage = Pages.ClonePage(document, page, arrays);
            return clonedPage;
        }

        /// <summary>
        /// Gets the document information.
        /// </summary>
        public override PdfDocumentInformation DocumentInformation
        {
            get
            {
                // Open's LoadDocumentInformation already sets this field when the trailer has an
                // info dictionary. This lazy path uses the trailer entry when present and
                // otherwise falls back to the base implementation's information object.
                if (m_documentInformation == null)
                {
                    PdfDictionary trailer = CrossTable.Trailer;
                    PdfDictionary info = PdfCrossTable.Dereference(trailer[PdfNamedAction.b("", 11)]) as PdfDictionary;
                    if (info != null)
                        m_documentInformation = new PdfDocumentInformation(info, Catalog);
                    else
                        m_documentInformation = base.DocumentInformation;
                }
                return m_documentInformation;
            }
        }

        internal override PdfForm GetForm()
        {
            PdfFormWidget form = Form as PdfFormWidget;
            // When Form is null because AllowCreateForm is off, CreateForm makes an empty form, so
            // the returned value is never null.
            if (form == null)
                CreateForm();
            return Form;
        }

        /// <summary>
        /// Releases all resource used by the <see cref="T:LanvoDex.PdfDocumentEx"/> object.
        /// </summary>
        public override void Dispose()
        {
            // Disposes page content and the stream once, then stops the finalizer from running
            // Dispose(false) later.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The explicit interface method forwards to the public override, so both entry points
        /// share the same guard.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((PdfDocumentBase)this).Dispose();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            // The flag makes repeated calls from Close, Dispose and the finalizer return at once
            // after the first.
            if (m_isDisposed)
                return;
            m_isDisposed = true;

            // Page render content is disposed only on the Dispose() path. The finalizer skips it
            // because those page objects are managed and may already be finalized.
            if (disposing && Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page;
                    page = Pages[i];
                    IDisposable pageContent;
                    pageContent = page.RenderPage;
                    if (pageContent != null)
                        pageContent.Dispose();
                }
            }

            // The stream is closed only when m_isNewDoc was set by the file or byte-array
            // constructors. Streams from the public Stream constructors are left open.
            if (m_isNewDoc && m_stream != null)
            {
                m_stream.Close();
                m_stream.Dispose();
            }

            // Drops references to the stream, form, pages and bookmarks, so the object keeps none
            // of them after disposal.
            m_stream = null;
            m_form = null;
            MPages = null;
            m_bookmark = null;
        }

        /// <summary>
        /// Closes the document and releases its resources.
        /// </summary>
        public override void Close(bool deleteDoc)
        {
            // Clears sections, runs the base close, then disposes. The disposed flag turns a later
            // explicit Dispose into a no-op.
            m_sections = null;
            base.Close(deleteDoc);
            //Release resource
            Dispose();
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The clone shares m_stream, the catalog, the cross
        /// table and every cached wrapper with this instance.
        /// </summary>
        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Rebuilds the page-label number array in the catalog. It creates the labels dictionary
        /// when the catalog has none, stores a fresh array in it, then walks a labels array read
        /// back from the catalog and appends a starting page index with the matching PdfPageNumber
        /// element for each entry.
        /// </summary>
        internal void addPdfPageNumber()
        {
            PdfDictionary dic = Catalog[PdfNamedAction.b("", 5)] as PdfDictionary;
            if (dic == null)
            {
                dic = new PdfDictionary();
                Catalog.SetProperty(PdfNamedAction.b("", 5), dic);
            }

            PdfArray array = new PdfArray();
            dic.SetProperty(PdfNamedAction.b("", 5), array);
            IPdfPrimitive holder = Catalog[PdfNamedAction.b("", 5)];
            PdfDictionary dictionary = CrossTable.GetObject(holder) as PdfDictionary;
            PdfArray labelsArray = dictionary[PdfNamedAction.b("", 5)] as PdfArray;
            int pageCount = 0;
            // The starting index accumulates the size of each entry's page array. For two entries
            // whose arrays hold 3 and 2 items, the numbers written are 0 and 3.
            for (int arrayCount = 0; arrayCount < labelsArray.Count; arrayCount++)
            {
                PdfPageNumber pageNumber = labels[arrayCount];
                // A missing label at an index is written as a default PdfPageNumber, so every
                // entry still has a pair.
                if (pageNumber == null)
                    pageNumber = new PdfPageNumber();

                array.Add(new PdfNumber(pageCount));
                PdfReferenceHolder labelHolder = labelsArray[arrayCount] as PdfReferenceHolder;
                PdfDictionary LabelsDictionary = CrossTable.GetObject(labelHolder) as PdfDictionary;
                PdfArray pageNumberArray = LabelsDictionary[PdfNamedAction.b("", 5)] as PdfArray;
                pageCount = pageCount + pageNumberArray.Count;
                array.Add(((IPdfWrapper)pageNumber).Element);
            }
        }

        internal override bool IsEncrypted
        {
            get
            {
                return isEncrypted;
            }
        }

        /// <summary>
        /// Open the specified document.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        /// <exception cref="T:System.ArgumentException"/>
        private void Open(Stream stream)
        {
            // The stream must support reading and seeking, because the cross table and the header
            // reader move around in it. m_stream becomes this stream for all later reads and
            // writes.
            if (!stream.CanRead || !stream.CanSeek)
                throw new ArgumentException("Cannot read from that stream", "stream");

            m_stream = stream;
            FileStructure = new PdfFileStructure();
            m_sections = new PdfSectionCollection(this);

            // The cross table is attached to this document before anything is loaded through it.
            PdfCrossTable crossTable = new PdfCrossTable(stream);
            crossTable.Document = this;
            CrossTable = crossTable;

            // Encryption is checked first, so the cross table has its encryptor set before the
            // catalog and info dictionary are read. A wrong password closes the document and
            // throws here.
            isEncrypted = CheckEncryption();
            // The catalog must exist before LoadDocumentInformation, which reads
            // Catalog.XmpMetadata and wraps the info dictionary together with the catalog.
            Catalog = LoadCatalog();
            LoadDocumentInformation();
            LoadVersion();
            LoadTagStructure();

            // LoadFields is called only when this catalog entry is a PdfBoolean whose value is
            // true.
            if (Catalog.ContainsKey(PdfNamedAction.b("", 15)))
            {
                IPdfPrimitive value = Catalog[PdfNamedAction.b("", 15)];
                if (value is PdfBoolean && (value as PdfBoolean).Value)
                    LoadFields();
            }
        }

        private void LoadFields()
        {
        }

        private void LoadTagStructure()
        {
            // Copies a boolean from a catalog sub-dictionary into FileStructure.TaggedPdf. When
            // the dictionary or key is missing, TaggedPdf keeps its default.
            PdfDictionary dic = CrossTable.DocumentCatalog[PdfNamedAction.b("", 9)] as PdfDictionary;
            if (dic != null && dic.ContainsKey(PdfNamedAction.b("", 9)))
            {
                PdfBoolean tagged = dic[PdfNamedAction.b("", 9)] as PdfBoolean;
                FileStructure.TaggedPdf = tagged.Value;
            }
        }

        private void LoadVersion()
        {
            FileStructure.Version = GetVersion(true);
        }

        /// <summary>
        /// Reads the first line of m_stream from offset zero. A second line is compared against the
        /// version strings only when the first starts with the expected prefix. A missing or
        /// unmatched line leaves the 1.5 default.
        /// </summary>
        private PdfVersion GetVersion(bool updateFileStructure)
        {
            PdfVersion version = PdfVersion.Version1_5;
            PdfReader reader = new PdfReader(m_stream);
            reader.Position = 0L;
            string head = reader.ReadLine();

            if (head.StartsWith(PdfNamedAction.b("", 9)))
            {
                head = reader.ReadLine();
                if (head != null)
                {
                    if (head == PdfNamedAction.b("", 9))
                    {
                        version = PdfVersion.Version1_0;
                    }
                    else if (head == PdfNamedAction.b("", 9))
                    {
                        version = PdfVersion.Version1_1;
                    }
                    else if (head == PdfNamedAction.b("", 9))
                    {
                        version = PdfVersion.Version1_2;
                        // Only for 1.2, and only when called from LoadVersion, incremental update
                        // is turned off. Save calls with false, so comparing versions there
                        // changes no setting.
                        if (updateFileStructure)
                            FileStructure.IncrementalUpdate = false;
                    }
                    else if (head == PdfNamedAction.b("", 9))
                    {
                        version = PdfVersion.Version1_3;
                    }
                    else if (head == PdfNamedAction.b("", 9))
                    {
                        version = PdfVersion.Version1_4;
                    }
                    else if (head == PdfNamedAction.b("", 9))
                    {
                        version = PdfVersion.Version1_5;
                    }
                    else if (head == PdfNamedAction.b("", 9))
                    {
                        version = PdfVersion.Version1_6;
                    }
                    else if (head == PdfNamedAction.b("", 9))
                    {
                        version = PdfVersion.Version1_7;
                    }
                }
            }
            return version;
        }

        private PdfCatalog LoadCatalog()
        {
            // The catalog wrapper replaces the raw catalog dictionary through
            // PdfObjects.ReplaceObject, and the document-action check then runs on the wrapper.
            PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
            PdfObjects.ReplaceObject(CrossTable.DocumentCatalog, catalog);
            CheckDocumentActions(catalog);
            return catalog;
        }

        /// <summary>
        /// Raises HasDocumentActions when a first catalog entry, direct or referenced, holds either
        /// of two keys. A second catalog entry is checked the same way only if the first gave
        /// nothing. An entry of any other type is ignored.
        /// </summary>
        private void CheckDocumentActions(PdfDictionary catalog)
        {
            if (catalog.ContainsKey(PdfNamedAction.b("", 16)))
            {
                if (catalog[PdfNamedAction.b("", 16)] is PdfReferenceHolder)
                {
                    PdfDictionary actions = (catalog[PdfNamedAction.b("", 16)] as PdfReferenceHolder).Object as PdfDictionary;
                    if (actions != null
                        && (actions.ContainsKey(PdfNamedAction.b("", 16)) || actions.ContainsKey(PdfNamedAction.b("", 16))))
                        HasDocumentActions = true;
                }
                else if (catalog[PdfNamedAction.b("", 16)] is PdfDictionary)
                {
                    PdfDictionary actions = catalog[PdfNamedAction.b("", 16)] as PdfDictionary;
                    if (actions.ContainsKey(PdfNamedAction.b("", 16)) || actions.ContainsKey(PdfNamedAction.b("", 16)))
                        HasDocumentActions = true;
                }
            }

            // A positive result from the first entry skips the second check, since the flag can
            // only be raised.
            if (HasDocumentActions)
                return;

            if (catalog.ContainsKey(PdfNamedAction.b("", 16)))
            {
                if (catalog[PdfNamedAction.b("", 16)] is PdfReferenceHolder)
                {
                    PdfDictionary names = (catalog[PdfNamedAction.b("", 16)] as PdfReferenceHolder).Object as PdfDictionary;
                    if (names != null
                        && (names.ContainsKey(PdfNamedAction.b("", 16)) || names.ContainsKey(PdfNamedAction.b("", 16))))
                        HasDocumentActions = true;
                }
                else if (catalog[PdfNamedAction.b("", 16)] is PdfDictionary)
                {
                    PdfDictionary names = catalog[PdfNamedAction.b("", 16)] as PdfDictionary;
                    if (names.ContainsKey(PdfNamedAction.b("", 16)) || names.ContainsKey(PdfNamedAction.b("", 16)))
                        HasDocumentActions = true;
                }
            }
        }

        private void LoadDocumentInformation()
        {
            // The trailer's info entry may be a reference or a direct object. A direct object is
            // wrapped in a holder before dereferencing, so both cases are read the same way.
            PdfDictionary info = null;
            IPdfPrimitive infoEntry = CrossTable.Trailer[PdfNamedAction.b("", 18)];
            if (infoEntry != null)
            {
                if (infoEntry is PdfReferenceHolder)
                    info = PdfCrossTable.Dereference(infoEntry) as PdfDictionary;
                else
                    info = PdfCrossTable.Dereference(new PdfReferenceHolder(infoEntry)) as PdfDictionary;
            }

            // For encrypted documents with XMP metadata, each info string that already exists and
            // differs from a non-empty XMP value is overwritten with the XMP value. Keys missing
            // from the info dictionary are not added.
            if (info != null && isEncrypted && Catalog.XmpMetadata != null)
            {
                XmpMetadata xmp = Catalog.XmpMetadata;

                if (info.ContainsKey(PdfNamedAction.b("", 18))
                    && xmp.PDFSchema != null
                    && xmp.PDFSchema.Producer != string.Empty
                    && xmp.PDFSchema.Producer != (info[PdfNamedAction.b("", 18)] as PdfString).Value)
                {
                    info.SetProperty(PdfNamedAction.b("", 18), new PdfString(xmp.PDFSchema.Producer));
                }

                if (info.ContainsKey(PdfNamedAction.b("", 18))
                    && xmp.DublinCoreSchema.Title.Items != null
                    && xmp.DublinCoreSchema.Title.Items[0] != string.Empty
                    && xmp.DublinCoreSchema.Title.Items[0] != (info[PdfNamedAction.b("", 18)] as PdfString).Value)
                {
                    info.SetProperty(PdfNamedAction.b("", 18), new PdfString(xmp.DublinCoreSchema.Title.Items[0]));
                }

                if (info.ContainsKey(PdfNamedAction.b("", 18))
                    && xmp.DublinCoreSchema != null
                    && xmp.DublinCoreSchema.Subject.DefaultText != string.Empty
                    && xmp.DublinCoreSchema.Subject.DefaultText != (info[PdfNamedAction.b("", 18)] as PdfString).Value)
                {
                    info.SetProperty(PdfNamedAction.b("", 18), new PdfString(xmp.DublinCoreSchema.Subject.DefaultText));
                }

                if (info.ContainsKey(PdfNamedAction.b("", 18))
                    && xmp.BasicSchema != null
                    && xmp.BasicSchema.CreatorTool != string.Empty
                    && xmp.BasicSchema.CreatorTool != (info[PdfNamedAction.b("", 18)] as PdfString).Value)
                {
                    info.SetProperty(PdfNamedAction.b("", 18), new PdfString(xmp.BasicSchema.CreatorTool));
                }

                // Dates are compared by the default DateTime string against the stored string, and
                // replacements are written with a fixed format string.
                if (info.ContainsKey(PdfNamedAction.b("", 18))
                    && xmp.BasicSchema != null
                    && xmp.BasicSchema.CreateDate.ToString() != string.Empty
                    && xmp.BasicSchema.CreateDate.ToString() != (info[PdfNamedAction.b("", 18)] as PdfString).Value)
                {
                    DateTime createDate = xmp.BasicSchema.CreateDate;
                    info.SetProperty(PdfNamedAction.b("", 18), new PdfString(createDate.ToString(PdfNamedAction.b("", 18))));
                }

                if (info.ContainsKey(PdfNamedAction.b("", 18))
                    && xmp.BasicSchema != null
                    && xmp.BasicSchema.ModifyDate.ToString() != string.Empty
                    && xmp.BasicSchema.ModifyDate.ToString() != (info[PdfNamedAction.b("", 18)] as PdfString).Value)
                {
                    DateTime modifyDate = xmp.BasicSchema.ModifyDate;
                    info.SetProperty(PdfNamedAction.b("", 18), new PdfString(modifyDate.ToString(PdfNamedAction.b("", 18))));
                }
            }

            // The info dictionary is wrapped, and the wrapper's element replaces the raw
            // dictionary, so later reads of the trailer entry see the wrapper.
            if (info != null)
            {
                m_documentInformation = new PdfDocumentInformation(info, Catalog);
                PdfObjects.ReplaceObject(info, ((IPdfWrapper)m_documentInformation).Element);
            }
        }

        private bool CheckEncryption()
        {
            // Returns false when the cross table has no encryption dictionary. Otherwise an absent
            // password is treated as empty and checked against the encryption data.
            bool encrypted = false;
            PdfDictionary trailer = CrossTable.Trailer;
            PdfDictionary encryptDictionary = CrossTable.EncryptionDictionary;

            if (encryptDictionary != null)
            {
                if (m_userPassword == null)
                {
                    m_userPassword = string.Empty;
                }

                IPdfPrimitive ids = trailer[PdfNamedAction.b("", 9)];
                if (ids == null)
                    throw new PdfDocumentException(PdfNamedAction.b("", 9));

                // The first element of the trailer's ID array is passed to the password check. An
                // absent ID entry has already thrown above.
                PdfArray iDs = ids as PdfArray;
                PdfString firstId = iDs[0] as PdfString;
                encrypted = true;
                PdfEncryptor encryptor = new PdfEncryptor();
                if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 9)))
                    encryptor.EncryptMetadata = (encryptDictionary[PdfNamedAction.b("", 9)] as PdfBoolean).Value;

                encryptor.ReadFromDictionary(encryptDictionary);
                // On a wrong password the document is closed before the exception, so the source
                // stream is released when Dispose would close it.
                if (!encryptor.CheckPassword(m_userPassword, firstId))
                {
                    Close(true);
                    throw new PdfDocumentException("Can't open encrypted file");
                }

                // The encryption dictionary itself is marked not to be encrypted, and the same
                // encryptor is handed to Security and to the cross table, which use it for later
                // reads and writes.
                encryptDictionary.Encrypt = false;
                PdfSecurity security = new PdfSecurity();
                security.Encryptor = encryptor;
                Security = security;
                CrossTable.Encryptor = encryptor;
            }
            return encrypted;
        }

        private PdfDictionary GetFormDictionary()
        {
            PdfCatalog catalog = Catalog;
            // Resolves the catalog's form entry and reads its field array when present. With no
            // fields found, the dictionary is fetched again from the catalog when that entry
            // exists. Null comes back only when nothing resolves to a dictionary.
            PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog[PdfNamedAction.b("", 1)]) as PdfDictionary;
            PdfArray fields = new PdfArray();
            if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.b("", 1)))
                fields = formDictionary[PdfNamedAction.b("", 1)] as PdfArray;

            if (catalog.ContainsKey(PdfNamedAction.b("", 1)) && fields.Count == 0)
                formDictionary = PdfCrossTable.Dereference(catalog[PdfNamedAction.b("", 1)]) as PdfDictionary;

            return formDictionary;
        }

        private PdfDictionary GetAttachmentsDictionary()
        {
            PdfCatalog catalog = Catalog;
            // Null when the catalog entry is absent or not a dictionary, which leaves the
            // Attachments property null.
            PdfDictionary dictionary = PdfCrossTable.Dereference(catalog[PdfNamedAction.b("", 11)]) as PdfDictionary;
            return dictionary;
        }

        private void SaveDocument(PdfWriter writer)
        {
            // Binds the writer to this document, rebuilds page labels when the PageNumber setter
            // was used, writes through the current cross table, then records save info from the
            // writer.
            writer.Document = this;
            if (isLabelsUpdated)
                addPdfPageNumber();

            CrossTable.Save(writer);
            SaveInfo = new PdfSaveInfo(writer);
        }

        private void CopyOriginalContents(PdfWriter writer)
        {
            // Copies all of m_stream into the writer from offset zero as the unchanged prefix of
            // an incremental update. The bytes are read with a single Read call of int length.
            long length = m_stream.Length;
            byte[] buffer = new byte[length];
            m_stream.Position = 0L;
            m_stream.Read(buffer, 0, (int)length);
            writer.Write(buffer);
        }

        private Stream CopyContents(Stream stream)
        {
            // Reads the whole source from its start with a single Read call, then removes trailing
            // zero bytes. For example, a 10-byte input ending in three zeros gives a 7-byte memory
            // stream.
            byte[] data = new byte[stream.Length];
            stream.Position = 0L;
            stream.Read(data, 0, data.Length);

            int end = data.Length - 1;
            while (data[end] == 0)
                end--;

            byte[] trimmed = new byte[end + 1];
            Array.Copy(data, trimmed, end + 1);
            MemoryStream result = new MemoryStream();
            result.Write(trimmed, 0, trimmed.Length);
            return result;
        }
    }
}
