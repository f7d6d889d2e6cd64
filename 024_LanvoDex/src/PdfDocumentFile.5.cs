/*
 * Loads a PDF from a file path, byte array or stream and parses it into a cross table, catalog,
 * document information and encryption state. It can write the result out as a full rewrite or as
 * the original bytes followed by appended data. The file-path and byte-array constructors, and the
 * plain stream one, copy the input into a MemoryStream; the stream-plus-password one parses the
 * caller's stream directly. Open then sets openStream, builds the cross table and reader, checks
 * encryption before creating the catalog, and reads document information, header version and
 * tagging flag. Attachments, form, bookmarks, document information and conformance level are built
 * on first request and cached in fields. Signature methods find a signature field by name and read
 * its byte ranges back from openStream.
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
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

/// <summary>
/// This class represents a PDF document.
/// </summary>
internal class PdfDocumentFile : LanvoDex.PdfDocumentBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Set to true only by InspectCatalog when it finds one of the entries it checks for; nothing
    /// in this class resets it.
    /// </summary>
    private bool storedFlag;
    private PdfPageNumber pageNumber;
    /// <summary>
    /// Filled by AddPageNumber; BuildPageTree reads it by position, one entry for each top-level
    /// kid of the page tree.
    /// </summary>
    private PdfPageNumberCollection pageNumbers;
    /// <summary>
    /// When true, WriteDocument rebuilds the page label dictionary through BuildPageTree before the
    /// cross table is written.
    /// </summary>
    private bool pageNumbersAdded;
    /// <summary>
    /// Holds whatever SetStoredPath receives; the password constructors pass the password here.
    /// </summary>
    private string storedPath;
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Only RGB, CMYK or GrayScale are kept; SetColorSpace stores RGB for any other value.
    /// </summary>
    private PdfColorSpace colorSpace;
    private PdfFormWidget form;
    private PdfBookmarkCollection bookmarks;
    /// <summary>
    /// None means "not yet determined"; GetConformanceLevel computes and caches any other value
    /// here.
    /// </summary>
    private PdfConformanceLevel conformanceLevel;
    /// <summary>
    /// True only for the file-path and byte-array constructors; Dispose closes openStream only when
    /// it is set, so a caller's stream is left open.
    /// </summary>
    private bool openAndCopy;
    /// <summary>
    /// Non-null only for the file-path constructors; SaveToFile writes the saved bytes back to this
    /// path when it is set.
    /// </summary>
    private string filename;
    /// <summary>
    /// Created by every constructor; SaveToFile saves into it before it writes to openStream.
    /// </summary>
    private MemoryStream saveStream;
    /// <summary>
    /// The readable, seekable stream the document was parsed from; GetSignedBytes, ReadAt,
    /// GetPdfVersion and WriteOriginalContent all read from it.
    /// </summary>
    private Stream openStream;
    /// <summary>
    /// Set by the stream-plus-password constructor, which the other password constructors chain to;
    /// CheckEncryption uses an empty string when it is null.
    /// </summary>
    private string password;
    private PdfDocumentInformation documentInformation;
    /// <summary>
    /// Result of CheckEncryption; Save compares it with Security.Enabled to decide whether an
    /// incremental save is still possible.
    /// </summary>
    private bool isEncrypted;
    /// <summary>
    /// Guards Dispose(bool) so its cleanup runs once, even when Close, Dispose and the finalizer
    /// all reach it.
    /// </summary>
    private bool disposed;

    #endregion

    #region Properties

    internal bool GetStoredFlag()
    {
        return storedFlag;
    }

    internal void SetStoredFlag(bool value)
    {
        storedFlag = value;
    }

    public override PdfPageNumber GetPageNumber()
    {
        return pageNumber;
    }

    /// <summary>
    /// The collection is created on first use. Setting pageNumbersAdded makes the next
    /// WriteDocument call BuildPageTree, which pairs entries with top-level page tree kids by
    /// index.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber value)
    {
        if (pageNumbers == null)
            pageNumbers = new PdfPageNumberCollection();

        pageNumbersAdded = true;
        pageNumbers.Add(value);
    }

    internal string GetStoredPath()
    {
        return storedPath;
    }

    internal void SetStoredPath(string value)
    {
        storedPath = value;
    }

    /// <summary>
    /// Cached after the first success. When the catalog has no matching dictionary the method
    /// returns null and the field stays null, so the lookup is tried again on the next call.
    /// </summary>
    public override PdfAttachmentCollection GetAttachments()
    {
        if (attachments == null)
        {
            PdfDictionaryObject dictionary = this.GetAttachmentsDictionary();
            if (dictionary != null)
            {
                attachments = new PdfAttachmentCollection(dictionary, CrossTable);
                Catalog.ᜀ(attachments);
            }
        }
        return attachments;
    }

    public override PdfColorSpace GetColorSpace()
    {
        // A stored value outside the three supported spaces is reported as RGB without being
        // written back.
        if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
            return colorSpace;

        return PdfColorSpace.RGB;
    }

    public override void SetColorSpace(PdfColorSpace value)
    {
        if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            colorSpace = value;
        else
            colorSpace = PdfColorSpace.RGB;
    }

    /// <summary>
    /// The form is built once from the catalog's form dictionary and registered with the catalog.
    /// Unless PdfPageBase.prl is set, every page of the document that owns the form's cross table
    /// is visited and psx is called on each PdfPageWidget. Returns null when the catalog has no
    /// form dictionary.
    /// </summary>
    public override PdfForm LoadForm()
    {
        if (form == null)
        {
            PdfDictionaryObject dictionary = this.GetFormDictionary();
            if (dictionary != null)
            {
                form = new PdfFormWidget(dictionary, CrossTable);
                Catalog.ᜀ(form);
                if (!PdfPageBase.prl)
                {
                    for (int i = 0; i < (form.CrossTable.ᜍ() as PdfDocumentFile).Pages.Count; i++)
                    {
                        if ((form.CrossTable.ᜍ() as PdfDocumentFile).Pages[i] is PdfPageWidget)
                        {
                            ((form.CrossTable.ᜍ() as PdfDocumentFile).Pages[i] as PdfPageWidget).psx();
                        }
                    }
                }
            }
        }
        return form;
    }

    public override PdfBookmarkCollection GetBookmarks()
    {
        // If the catalog has the entry, the existing outline is wrapped on the first call and
        // returned at once. Later calls fall through and return the cached collection.
        if (Catalog.ᜆ(Pdf3DAnnotation.b("", 15)))
        {
            if (bookmarks == null)
            {
                PdfDictionaryObject dictionary = PdfObjectWrapper.ᜂ(Catalog.ᜈ(Pdf3DAnnotation.b("", 15))) as PdfDictionaryObject;
                bookmarks = new PdfBookmarkCollection(dictionary, CrossTable);
                bookmarks.ᜈ();
                return bookmarks;
            }
        }

        // No outline in the catalog: CreateBookmarks makes an empty collection and also registers
        // it in the catalog.
        if (bookmarks == null)
            bookmarks = CreateBookmarks();

        return bookmarks;
    }

    public override void SetConformanceLevel(PdfConformanceLevel value)
    {
        conformanceLevel = value;
    }

    /// <summary>
    /// A value set through SetConformanceLevel wins. Otherwise a sprẘ entry of the catalog is
    /// scanned first, and the XMP metadata after it. A result other than None is cached, so the
    /// scan runs again on each call only while nothing is found.
    /// </summary>
    public override PdfConformanceLevel GetConformanceLevel()
    {
        if (conformanceLevel != PdfConformanceLevel.None)
            return conformanceLevel;

        sprẘ array = Catalog.ᜈ(Pdf3DAnnotation.b("", 11)) as sprẘ;
        if (array != null)
        {
            for (int i = 0; i < array.ᜈ(); i++)
            {
                PdfDictionaryObject item = array.ᜂ(i) as PdfDictionaryObject;
                // Entries that are not dictionaries are skipped; the first matching dictionary
                // ends the scan.
                if (item == null)
                    continue;

                PdfNameObject name = item.ᜈ(Pdf3DAnnotation.b("", 11)) as PdfNameObject;
                if (name.ᜅ() == Pdf3DAnnotation.b("", 11))
                {
                    conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                    break;
                }

                // The second kind of entry counts only when the document information dictionary
                // also holds the checked key with the expected string value.
                if (name.ᜅ() == Pdf3DAnnotation.b("", 11)
                    && DocumentInformation.Dictionary.ᜆ(Pdf3DAnnotation.b("", 11)))
                {
                    PdfStringObject value = DocumentInformation.Dictionary.ᜈ(Pdf3DAnnotation.b("", 11)) as PdfStringObject;
                    if (value.ᜆ() == Pdf3DAnnotation.b("", 11))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // XMP is consulted when there is no array, or to confirm a Pdf_A1B found in the array. If
        // the metadata has no match the level is reset to None, so the array alone cannot yield
        // Pdf_A1B. A Pdf_X1A2001 result, or an array with no match, skips this block.
        if (array == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            string firstKey = Pdf3DAnnotation.b("", 11);
            string secondKey = Pdf3DAnnotation.b("", 11);
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;

            // Searches two levels below xmpmeta. A node matches either through both attributes
            // carrying the expected values or through child elements of those names whose inner
            // text matches.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute first = child.Attributes[firstKey];
                    XmlAttribute second = child.Attributes[secondKey];
                    if (first != null && second != null
                        && first.Value == Pdf3DAnnotation.b("", 11)
                        && second.Value == Pdf3DAnnotation.b("", 11))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (child.InnerXml.Contains(Pdf3DAnnotation.b("", 11))
                        && child[firstKey].InnerText == Pdf3DAnnotation.b("", 11)
                        && child[secondKey].InnerText == Pdf3DAnnotation.b("", 11))
                    {
                        conformanceLevel = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }

                // The inner break only leaves the child loop, so found is needed to stop the outer
                // loop as well.
                if (found)
                    break;
            }

            if (!found)
                conformanceLevel = PdfConformanceLevel.None;
        }

        return conformanceLevel;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocumentFile"/> class from the specified file.
    /// </summary>
    /// <param name="filename">A string that contains the name of the file to load.</param>
    public PdfDocumentFile(string filename)
        : this(OpenFileStream(filename), true)
    {
        openAndCopy = true;
        this.filename = filename;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocumentFile"/> class from the specified file.
    /// </summary>
    /// <param name="filename">A string that contains the name of the file to load.</param>
    /// <param name="password">A string that contain the password for the PDF document.</param>
    public PdfDocumentFile(string filename, string password) : this(OpenFileStream(filename), password)
    {
        openAndCopy = true;
        SetStoredPath(password);

        this.filename = filename;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocumentFile"/> class from a byte array.
    /// </summary>
    /// <param name="bytes">The  byte array that contains the PDF document data.</param>
    public PdfDocumentFile(byte[] bytes) : this(ReadBytes(bytes), true)
    {
        openAndCopy = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocumentFile"/> class from a byte array.
    /// </summary>
    /// <param name="bytes">The  byte array that contains the PDF document data.</param>
    /// <param name="password">A string that contain the password for the PDF document.</param>
    public PdfDocumentFile(byte[] bytes, string password) : this(ReadBytes(bytes), password)
    {
        SetStoredPath(password);
        openAndCopy = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocumentFile"/> class from the specifed stream.
    /// </summary>
    /// <param name="stream">A <see cref="System.IO.Stream"/> object that contains the PDF document data.</param>
    /// <param name="disposeSource">Whether the source stream is disposed after it has been copied.</param>
    private PdfDocumentFile(Stream stream, bool disposeSource)
    {
        this.saveStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 4));

        // CopyStream reads from position 0 and drops trailing zero bytes.
        Stream tempStream = this.CopyStream(stream);
        if (disposeSource)
            stream.Dispose();

        this.Open(tempStream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocumentFile"/> class from the specifed stream.
    /// </summary>
    /// <param name="stream">A <see cref="System.IO.Stream"/> object that contains the PDF document data.</param>
    public PdfDocumentFile(Stream stream)
    {
        this.saveStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 0));

        Stream tempStream = this.CopyStream(stream);
        this.Open(tempStream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfDocumentFile"/> class from the specifed stream.
    /// </summary>
    /// <param name="stream">A <see cref="System.IO.Stream"/> object that contains the PDF document data.</param>
    /// <param name="password">A string that contain the password for the PDF document.</param>
    public PdfDocumentFile(Stream stream, string password)
    {
        this.saveStream = new MemoryStream();
        if (stream == null)
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 18));

        if (password == null)
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 18));

        this.password = password;

        this.Open(stream);
    }

    #endregion

    #region IDisposable Members
    /// <summary>
    /// Destroytor.
    /// </summary>
    ~PdfDocumentFile()
    {
        this.Dispose(false);
    }

    #endregion

    #region Static helper methods
    /// <summary>
    /// A writable file is opened ReadWrite with FileShare.Read, so SaveToFile later finds
    /// openStream.CanWrite true. Files marked read-only, or an IOException on the ReadWrite open,
    /// lead to a read-only stream. A missing file raises ArgumentException.
    /// </summary>
    private static Stream OpenFileStream(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 6));
        Stream stream;
        if (File.Exists(filename))
        {
            FileInfo info = new FileInfo(filename);
            bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
            if (!readOnly)
            {
                try
                {
                    stream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException)
                {
                    stream = info.OpenRead();
                }
            }
            else
            {
                stream = info.OpenRead();
            }
            return stream;
        }
        else
            throw new ArgumentException(Pdf3DAnnotation.b("", 6), Pdf3DAnnotation.b("", 6));
    }

    /// <summary>
    /// The MemoryStream wraps the caller's array rather than copying it.
    /// </summary>
    private static Stream ReadBytes(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException(Pdf3DAnnotation.b("", 18));

        MemoryStream stream = new MemoryStream(bytes);
        return stream;
    }

    #endregion

    /// <summary>
    /// Save PDF document.
    /// </summary>
    public void SaveToFile()
    {
        Save(saveStream);

        if (!openStream.CanWrite)
            throw new PdfException(Pdf3DAnnotation.b("", 1));

        PdfFileWriter fileWriter = new PdfFileWriter(openStream);
        try
        {
            // In incremental mode the writer gets fileWriter.ᜅ() and WriteDocument appends.
            // Otherwise it gets 0 and the full document is saved into openStream.
            if (FileStructure.IncrementalUpdate)
            {
                fileWriter.ᜁ(fileWriter.ᜅ());
                this.WriteDocument(fileWriter);
            }
            else
            {
                fileWriter.ᜁ(0L);
                this.Save(openStream);
            }

            // Only the file-path constructors set filename, so byte-array and stream documents are
            // written to openStream alone.
            if (!string.IsNullOrEmpty(filename))
            {
                using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Write))
                {
                    int len = (int)openStream.Length;
                    openStream.Position = 0;
                    byte[] bytes = new byte[len];
                    openStream.Read(bytes, 0, len);

                    fs.Write(bytes, 0, len);
                    fs.Flush();
                }
            }
        }
        finally
        {
            if (fileWriter != null)
            {
                ((IDisposable)fileWriter).Dispose();
            }
        }
    }

    /// <summary>
    /// Creates an form.
    /// </summary>
    public void EnsureFormWidget()
    {
        if (this.form == null)
        {
            this.form = new PdfFormWidget(this.CrossTable);

            Catalog.ᜁ(Pdf3DAnnotation.b("", 12), (IPdfPrimitive)new PdfReferenceObject((IPdfWrapper)this.form));
            Catalog.ᜀ(form);
        }
    }

    /// <summary>
    /// A null or empty name throws ArgumentException. A form with no fields throws
    /// ApplicationException, and so does a name that matches no signature field. Any failure while
    /// reading or validating the signature is rethrown as ArgumentException with the name in the
    /// message.
    /// </summary>
    internal override bool VerifySignature(string name)
    {
        if (name == null || name == "")
            throw new ArgumentException(Pdf3DAnnotation.b("", 9));

        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DAnnotation.b("", 9));

        PdfSignatureFieldWidget field = this.FindField(formWidget, name);
        if (field == null)
            throw new ApplicationException(string.Format(Pdf3DAnnotation.b("", 9), name));

        PdfDictionaryObject dictionary = field.Dictionary;
        bool ret;
        try
        {
            PdfDictionaryObject signature;
            // The signature value may be an indirect reference or an inline dictionary; both cases
            // resolve to the dictionary.
            if (dictionary.ᜈ(Pdf3DAnnotation.b("", 9)) is PdfReferenceObject)
                signature = (dictionary.ᜈ(Pdf3DAnnotation.b("", 9)) as PdfReferenceObject).ᜅ() as PdfDictionaryObject;
            else
                signature = dictionary.ᜈ(Pdf3DAnnotation.b("", 9)) as PdfDictionaryObject;

            // The second lookup is tried only when the first one yields no sprẘ.
            sprẘ range = signature.ᜈ(Pdf3DAnnotation.b("", 9)) as sprẘ;
            if (range == null)
                range = signature.ᜈ(Pdf3DAnnotation.b("", 9)) as sprẘ;

            byte[] bin = this.GetSignedBytes(range);
            // When the field after the named one carries a different name, this signature is
            // validated against the bytes covered by that next field's range. Example: with fields
            // [A, B] and name A, B's range is used. With name B, the last field, FindNextField
            // returns B itself and its own range is used.
            PdfSignatureFieldWidget field2 = this.FindNextField(formWidget, name);
            PdfDictionaryObject merged = field2.Dictionary;

            if (merged != null
                && merged.ᜈ(Pdf3DAnnotation.b("", 9)) != null
                && (merged.ᜈ(Pdf3DAnnotation.b("", 9)) as PdfStringObject).ᜆ() != name)
            {
                range = merged.ᜈ(Pdf3DAnnotation.b("", 9)) as sprẘ;
                if (range == null)
                    range = merged.ᜈ(Pdf3DAnnotation.b("", 9)) as sprẘ;

                byte[] nextBin = this.GetSignedBytes(range);
                ret = PdfSignatureValidator.ᜀ(signature).ᜀ(nextBin);
            }
            else
            {
                ret = PdfSignatureValidator.ᜀ(signature).ᜀ(bin);
            }
        }
        catch
        {
            throw new ArgumentException(string.Format(Pdf3DAnnotation.b("", 9), name));
        }

        return ret;
    }

    /// <summary>
    /// Returns the first signature field whose name entry equals fieldName. Non-signature fields
    /// and fields without the entry are skipped; null means no match.
    /// </summary>
    private PdfSignatureFieldWidget FindField(PdfFormWidget formWidget, string fieldName)
    {
        for (int k = 0; k < formWidget.FieldsWidget.Count; ++k)
        {
            PdfSignatureFieldWidget fd = formWidget.FieldsWidget[k] as PdfSignatureFieldWidget;
            if (fd == null)
                continue;

            PdfDictionaryObject merged = fd.Dictionary;
            if (merged == null || merged.ᜈ(Pdf3DAnnotation.b("", 9)) == null)
                continue;

            if ((merged.ᜈ(Pdf3DAnnotation.b("", 9)) as PdfStringObject).ᜆ() == fieldName)
                return fd;
        }
        return null;
    }

    /// <summary>
    /// On a match, returns the following field cast to a signature field, which is null when it is
    /// of another kind, or the match itself when it is last. With no match it returns the cast of
    /// the last field. A null result makes VerifySignature's catch rethrow as ArgumentException.
    /// </summary>
    private PdfSignatureFieldWidget FindNextField(PdfFormWidget formWidget, string fieldName)
    {
        PdfSignatureFieldWidget fd = null;
        for (int k = 0; k < formWidget.FieldsWidget.Count; ++k)
        {
            fd = formWidget.FieldsWidget[k] as PdfSignatureFieldWidget;
            if (fd == null)
                continue;

            PdfDictionaryObject merged = fd.Dictionary;
            if (merged == null || merged.ᜈ(Pdf3DAnnotation.b("", 9)) == null)
                continue;

            if ((merged.ᜈ(Pdf3DAnnotation.b("", 9)) as PdfStringObject).ᜆ() == fieldName)
            {
                if (k != formWidget.FieldsWidget.Count - 1)
                    return formWidget.FieldsWidget[k + 1] as PdfSignatureFieldWidget;
                return fd;
            }
        }
        return fd;
    }

    /// <summary>
    /// Uses the same lookup as FindField, written inline, and returns what the validator built from
    /// the first matching signature dictionary yields through ᜄ. Returns null when no signature
    /// field has that name.
    /// </summary>
    internal byte[] ReadSignatureContents(string name)
    {
        if (name == null || name == "")
            throw new ArgumentException(Pdf3DAnnotation.b("", 10));

        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DAnnotation.b("", 10));

        for (int k = 0; k < formWidget.FieldsWidget.Count; ++k)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[k] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionaryObject dictionary = field.Dictionary;
            if (dictionary == null || dictionary.ᜈ(Pdf3DAnnotation.b("", 10)) == null)
                continue;

            if ((dictionary.ᜈ(Pdf3DAnnotation.b("", 10)) as PdfStringObject).ᜆ() != name)
                continue;

            try
            {
                PdfDictionaryObject signature;
                if (dictionary.ᜈ(Pdf3DAnnotation.b("", 10)) is PdfReferenceObject)
                    signature = (dictionary.ᜈ(Pdf3DAnnotation.b("", 10)) as PdfReferenceObject).ᜅ() as PdfDictionaryObject;
                else
                    signature = dictionary.ᜈ(Pdf3DAnnotation.b("", 10)) as PdfDictionaryObject;

                return PdfSignatureValidator.ᜀ(signature).ᜄ();
            }
            catch
            {
                throw new ArgumentException(string.Format(Pdf3DAnnotation.b("", 10), name));
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the named signature field like ReadSignatureContents and returns the byte[] that ᜎ
    /// produces from a string entry of its signature dictionary. Returns null when nothing matches.
    /// </summary>
    internal byte[] ReadSignatureRange(string name)
    {
        if (name == null || name == "")
            throw new ArgumentException(Pdf3DAnnotation.b("", 18));

        PdfFormWidget formWidget = (PdfFormWidget)this.Form;
        if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
            throw new ApplicationException(Pdf3DAnnotation.b("", 18));

        for (int k = 0; k < formWidget.FieldsWidget.Count; ++k)
        {
            PdfSignatureFieldWidget field = formWidget.FieldsWidget[k] as PdfSignatureFieldWidget;
            if (field == null)
                continue;

            PdfDictionaryObject dictionary = field.Dictionary;
            if (dictionary == null || dictionary.ᜈ(Pdf3DAnnotation.b("", 18)) == null)
                continue;

            if ((dictionary.ᜈ(Pdf3DAnnotation.b("", 18)) as PdfStringObject).ᜆ() != name)
                continue;

            try
            {
                PdfDictionaryObject signature;
                if (dictionary.ᜈ(Pdf3DAnnotation.b("", 18)) is PdfReferenceObject)
                    signature = (dictionary.ᜈ(Pdf3DAnnotation.b("", 18)) as PdfReferenceObject).ᜅ() as PdfDictionaryObject;
                else
                    signature = dictionary.ᜈ(Pdf3DAnnotation.b("", 18)) as PdfDictionaryObject;

                return (signature.ᜈ(Pdf3DAnnotation.b("", 18)) as PdfStringObject).ᜎ();
            }
            catch
            {
                throw new ArgumentException(string.Format(Pdf3DAnnotation.b("", 18), name));
            }
        }

        return null;
    }

    /// <summary>
    /// The range holds (start, length) pairs, and a trailing odd element is ignored. The first pass
    /// checks every pair and the total against the stream length before anything is allocated.
    /// Example: [0, 100, 200, 50] on a 300-byte stream gives a total of 150 and passes, while [250,
    /// 100] fails because 350 &gt; 300.
    /// </summary>
    private byte[] GetSignedBytes(sprẘ range)
    {
        long streamLength = openStream.Length;
        long total = 0;
        for (int k = 0; k < range.ᜈ() / 2; ++k)
        {
            int start = (range.ᜂ(2 * k) as sprᾶ).ᜀ();
            int length = (range.ᜂ(2 * k + 1) as sprᾶ).ᜀ();
            if (start < 0 || length < 0 || (long)start + length > streamLength)
                throw new ArgumentOutOfRangeException("range");

            total += length;
        }

        if (total > streamLength)
            throw new ArgumentOutOfRangeException("range");

        byte[] b = new byte[total];
        int offset = 0;
        for (int k = 0; k < range.ᜈ() / 2; ++k)
        {
            this.ReadAt(b, (range.ᜂ(2 * k) as sprᾶ).ᜀ(), offset, (range.ᜂ(2 * k + 1) as sprᾶ).ᜀ());
            offset = (range.ᜂ(2 * k + 1) as sprᾶ).ᜀ();
        }

        return b;
    }

    /// <summary>
    /// Saves and restores openStream's position so reads here do not disturb other code reading the
    /// same stream. Returns the byte count actually read, which may be less than count.
    /// </summary>
    private int ReadAt(byte[] buffer, int start, int offset, int count)
    {
        long position = openStream.Position;
        openStream.Seek((long)start, SeekOrigin.Begin);
        int read = openStream.Read(buffer, offset, count);
        openStream.Seek(position, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection and registers the new, empty one with the catalog.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        attachments = new PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(attachments);
        return attachments;
    }

    /// <summary>
    /// Replaces any cached collection and stores a reference to the new one in the catalog, so the
    /// outline is written on save.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        bookmarks = new PdfBookmarkCollection();
        Catalog.ᜁ(Pdf3DAnnotation.b("", 0), (IPdfPrimitive)new PdfReferenceObject((IPdfWrapper)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Saves the PDF document to the stream.
    /// </summary>
    /// <param name="stream">A <see cref="System.IO.Stream"/> object that receives the PDF document data.</param>
    public override void Save(Stream stream)
    {
        PdfFileWriter fullWriter = new PdfFileWriter(stream);
        try
        {
            ᜠ();

            if (Security.Enabled != isEncrypted
                || (isEncrypted && Security.Encryptor.idj())
                || !FileStructure.IncrementalUpdate
                || this.GetPdfVersion(false) != FileStructure.Version)
            {
                // The rewrite uses a fresh PdfObjectWrapper built from the current one. The
                // finally block restores the original, so a failed write leaves the document's
                // reader in place.
                PdfObjectWrapper previousTable = CrossTable;
                base.ᜀ(new PdfObjectWrapper(previousTable.ᜉ(), previousTable.ᜇ()));
                CrossTable.ᜂ((PdfDocumentBase)this);
                try
                {
                    this.WriteDocument(fullWriter);
                }
                finally
                {
                    base.ᜀ(previousTable);
                }
            }
            else
            {
                this.WriteOriginalContent(fullWriter);
                this.WriteDocument(fullWriter);
            }
        }
        finally
        {
            if (fullWriter != null)
            {
                ((IDisposable)fullWriter).Dispose();
            }
        }
    }

    /// <summary>
    /// The form is created only when there are fields to add; an empty list leaves the document
    /// unchanged. Each field is attached to newPage in list order.
    /// </summary>
    internal override void AddFields(PdfDocumentBase pdfDocument, PdfPageBase newPage, List<PdfField> fields)
    {
        if (fields.Count > 0 && this.Form == null)
        {
            this.EnsureFormWidget();
        }

        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            this.Form.Fields.ᜀ(field, newPage);
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase pdfDocument, PdfPageBase sourcePage, List<sprẘ> newPages)
    {
        PdfPageBase createdPage = this.Pages.ᜀ(pdfDocument, sourcePage, newPages);
        return createdPage;
    }

    /// <summary>
    /// Gets the information dictionary that holds the document's meta data.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInformation()
    {
        if (documentInformation == null)
        {
            PdfDictionaryObject trailer = CrossTable.ᜋ();
            PdfDictionaryObject holder = PdfObjectWrapper.ᜂ(trailer.ᜈ(Pdf3DAnnotation.b("", 13))) as PdfDictionaryObject;
            if (holder != null)
            {
                documentInformation = new PdfDocumentInformation(holder, Catalog);
            }
            else
            {
                documentInformation = base.DocumentInformation;
            }
        }
        return documentInformation;
    }

    /// <summary>
    /// Never returns a missing form: EnsureFormWidget creates one first if needed.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget formWidget = this.Form as PdfFormWidget;
        if (formWidget == null)
        {
            this.EnsureFormWidget();
        }
        return this.Form;
    }

    #region IDisposable Members

    public override void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    #endregion

    /// <summary>
    /// Runs once. Page renderers are disposed only on an explicit Dispose, and openStream is closed
    /// only when this instance opened or copied it. Clearing form, pages and bookmarks means that
    /// later lazy getters rebuild the form and bookmarks or see null.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed)
            return;

        disposed = true;

        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                    renderer.Dispose();
            }
        }

        if (openAndCopy && openStream != null)
        {
            openStream.Close();
            openStream.Dispose();
        }

        openStream = null;
        form = null;
        MPages = null;
        bookmarks = null;
    }

    #region Methods

    /// <summary>
    /// Close PDF document.
    /// </summary>
    /// <param name="releaseStream">releaseStream to close the stream</param>
    public override void Close(bool releaseStream)
    {
        // Sections are cleared before the base close runs, and Dispose runs last, after the base
        // has used the document.
        m_sections = null;
        base.Close(releaseStream);
        this.Dispose();
    }

    /// <summary>
    /// Get a memberwise copy of a PDF document.
    /// </summary>
    public override object Clone()
    {
        // A shallow copy: the clone shares openStream, the cross table and the cached collections.
        // Disposing either one closes the shared stream when openAndCopy is set.
        return MemberwiseClone();
    }

    internal void BuildPageTree()
    {
        // Makes sure the catalog's label dictionary exists, then replaces its number array with a
        // new one, so labels from earlier saves are dropped.
        PdfDictionaryObject labels = Catalog.ᜈ(Pdf3DAnnotation.b("", 12)) as PdfDictionaryObject;
        if (labels == null)
        {
            labels = new PdfDictionaryObject();
            Catalog.ᜀ(Pdf3DAnnotation.b("", 12), (IPdfPrimitive)labels);
        }

        sprẘ numbers = new sprẘ();
        labels.ᜀ(Pdf3DAnnotation.b("", 12), (IPdfPrimitive)numbers);

        IPdfPrimitive pagesEntry = Catalog.ᜈ(Pdf3DAnnotation.b("", 12));
        PdfDictionaryObject pages = CrossTable.ᜄ(pagesEntry) as PdfDictionaryObject;
        sprẘ kids = pages.ᜈ(Pdf3DAnnotation.b("", 12)) as sprẘ;

        // For each top-level kid this appends its starting page index and the matching page
        // number's primitive; a null entry gets a default PdfPageNumber. Example: kids holding 3
        // and 2 pages give the entries 0, n0, 3, n1.
        int pageIndex = 0;
        for (int i = 0; i < kids.ᜈ(); i++)
        {
            PdfPageNumber number = pageNumbers[i];
            if (number == null)
                number = new PdfPageNumber();

            numbers.ᜃ((IPdfPrimitive)new sprᾶ(pageIndex));
            PdfReferenceObject kidReference = kids.ᜂ(i) as PdfReferenceObject;
            PdfDictionaryObject kid = CrossTable.ᜄ((IPdfPrimitive)kidReference) as PdfDictionaryObject;
            sprẘ kidKids = kid.ᜈ(Pdf3DAnnotation.b("", 12)) as sprẘ;
            pageIndex += kidKids.ᜈ();
            numbers.ᜃ(((IPdfWrapper)number).ᜀ());
        }
    }

    #endregion

    internal override bool IsEncrypted()
    {
        return this.isEncrypted;
    }

    /// <summary>
    /// The order matters: the cross table and reader are installed before anything is read.
    /// CheckEncryption registers its handler with the cross table before CreateCatalog reads the
    /// catalog, and document information, version and tagging come last.
    /// </summary>
    private void Open(Stream stream)
    {
        // Non-seekable streams are rejected up front, because version detection and signature
        // reading seek within openStream.
        if (!stream.CanRead || !stream.CanSeek)
            throw new ArgumentException(Pdf3DAnnotation.b("", 10), Pdf3DAnnotation.b("", 10));

        openStream = stream;
        PdfCrossTable crossTable = new PdfCrossTable();
        base.ᜀ(crossTable);
        m_sections = new PdfSectionCollection(this);
        PdfObjectWrapper reader = new PdfObjectWrapper(stream);
        reader.ᜂ((PdfDocumentBase)this);
        base.ᜀ(reader);
        isEncrypted = this.CheckEncryption();
        base.ᜀ(this.CreateCatalog());

        this.ReadDocumentInformation();
        this.CheckPdfVersion();
        this.CheckTaggedPdf();
    }

    /// <summary>
    /// FileStructure.TaggedPdf is updated only when the dictionary and its boolean entry exist;
    /// otherwise it keeps its current value.
    /// </summary>
    private void CheckTaggedPdf()
    {
        PdfDictionaryObject mark = CrossTable.ᜊ().ᜈ(Pdf3DAnnotation.b("", 17)) as PdfDictionaryObject;
        if (mark != null && mark.ᜆ(Pdf3DAnnotation.b("", 17)))
        {
            PdfBooleanObject generalMark = mark.ᜈ(Pdf3DAnnotation.b("", 17)) as PdfBooleanObject;
            FileStructure.TaggedPdf = generalMark.ᜃ();
        }
    }

    private void CheckPdfVersion()
    {
        FileStructure.Version = GetPdfVersion(true);
    }

    /// <summary>
    /// Returns Version1_5 whenever the header cannot be matched. After the first line passes the
    /// prefix test, the next line read is looked up in the table. Example: "%PDF-1.4" gives index 4
    /// and Version1_4, while an unlisted string such as "%PDF-2.0" gives the default.
    /// </summary>
    private PdfVersion GetPdfVersion(bool check)
    {
        PdfVersion pdfVer = PdfVersion.Version1_5;
        PdfLineReader stream = new PdfLineReader(openStream);
        stream.ᜀ(0L);
        string line = stream.ᜂ();

        if (!line.StartsWith(Pdf3DAnnotation.b("", 10)))
            return pdfVer;

        line = stream.ᜂ();
        if (line == null)
            return pdfVer;

        // The lookup table is built once and kept in a static field, so later documents reuse it.
        if (PdfVersionLookup.ᣁ == null)
        {
            Dictionary<string, int> verspsios = new Dictionary<string, int>(8);
            verspsios.Add("%PDF-1.0", 0);
            verspsios.Add("%PDF-1.1", 1);
            verspsios.Add("%PDF-1.2", 2);
            verspsios.Add("%PDF-1.3", 3);
            verspsios.Add("%PDF-1.4", 4);
            verspsios.Add("%PDF-1.5", 5);
            verspsios.Add("%PDF-1.6", 6);
            verspsios.Add("%PDF-1.7", 7);
            PdfVersionLookup.ᣁ = verspsios;
        }

        int index;
        if (!PdfVersionLookup.ᣁ.TryGetValue(line, out index))
            return pdfVer;

        switch (index)
        {
            case 0: pdfVer = PdfVersion.Version1_0;
                break;
            case 1: pdfVer = PdfVersion.Version1_1;
                break;
            case 2: pdfVer = PdfVersion.Version1_2;
                // For a 1.2 header found while opening (check true), incremental update is turned
                // off, so every later Save does a full rewrite.
                if (check)
                    FileStructure.IncrementalUpdate = false;
                break;
            case 3: pdfVer = PdfVersion.Version1_3;
                break;
            case 4: pdfVer = PdfVersion.Version1_4;
                break;
            case 5: pdfVer = PdfVersion.Version1_5;
                break;
            case 6: pdfVer = PdfVersion.Version1_6;
                break;
            case 7: pdfVer = PdfVersion.Version1_7;
                break;
        }

        return pdfVer;
    }

    /// <summary>
    /// Wraps the cross table's catalog dictionary, records the mapping from the raw dictionary to
    /// the wrapper, and then inspects it for the stored flag.
    /// </summary>
    private PdfCatalogObject CreateCatalog()
    {
        PdfCatalogObject catalog = new PdfCatalogObject(this, CrossTable.ᜊ());
        PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
        PdfDictionaryObject dictionary = catalog;
        if (dictionary != null)
        {
            this.InspectCatalog(dictionary);
        }
        return catalog;
    }

    /// <summary>
    /// The looked-up entry may be a reference, which is resolved first, or an inline dictionary.
    /// Finding either checked key inside it sets storedFlag. The second block repeats this for
    /// another catalog entry only when the first set nothing.
    /// </summary>
    private void InspectCatalog(PdfDictionaryObject catalog)
    {
        if (catalog.ᜆ(Pdf3DAnnotation.b("", 4)))
        {
            if (catalog.ᜈ(Pdf3DAnnotation.b("", 4)) is PdfReferenceObject)
            {
                PdfReferenceObject reference = catalog.ᜈ(Pdf3DAnnotation.b("", 4)) as PdfReferenceObject;
                PdfDictionaryObject dictionary = reference.ᜅ() as PdfDictionaryObject;
                if (dictionary != null && dictionary.ᜆ(Pdf3DAnnotation.b("", 4)))
                    SetStoredFlag(true);
                else if (dictionary != null && dictionary.ᜆ(Pdf3DAnnotation.b("", 4)))
                    SetStoredFlag(true);
            }
            else if (catalog.ᜈ(Pdf3DAnnotation.b("", 4)) is PdfDictionaryObject)
            {
                PdfDictionaryObject dictionary = catalog.ᜈ(Pdf3DAnnotation.b("", 4)) as PdfDictionaryObject;
                if (dictionary.ᜆ(Pdf3DAnnotation.b("", 4)))
                    SetStoredFlag(true);
                else if (dictionary.ᜆ(Pdf3DAnnotation.b("", 4)))
                    SetStoredFlag(true);
            }
        }

        if (!GetStoredFlag() && catalog.ᜆ(Pdf3DAnnotation.b("", 4)))
        {
            if (catalog.ᜈ(Pdf3DAnnotation.b("", 4)) is PdfReferenceObject)
            {
                PdfReferenceObject reference = catalog.ᜈ(Pdf3DAnnotation.b("", 4)) as PdfReferenceObject;
                PdfDictionaryObject dictionary = reference.ᜅ() as PdfDictionaryObject;
                if (dictionary != null && dictionary.ᜆ(Pdf3DAnnotation.b("", 4)))
                    SetStoredFlag(true);
                else if (dictionary != null && dictionary.ᜆ(Pdf3DAnnotation.b("", 4)))
                    SetStoredFlag(true);
            }
            else if (catalog.ᜈ(Pdf3DAnnotation.b("", 4)) is PdfDictionaryObject)
            {
                PdfDictionaryObject dictionary = catalog.ᜈ(Pdf3DAnnotation.b("", 4)) as PdfDictionaryObject;
                if (dictionary.ᜆ(Pdf3DAnnotation.b("", 4)))
                    SetStoredFlag(true);
                else if (dictionary.ᜆ(Pdf3DAnnotation.b("", 4)))
                    SetStoredFlag(true);
            }
        }
    }

    /// <summary>
    /// A reference in the trailer's info entry is resolved directly; any other value is wrapped in
    /// a new reference first. A missing or non-dictionary entry leaves documentInformation unset.
    /// </summary>
    private void ReadDocumentInformation()
    {
        PdfDictionaryObject info = null;
        IPdfPrimitive infoEntry = CrossTable.ᜋ().ᜈ(Pdf3DAnnotation.b("", 6));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReferenceObject)
            {
                info = PdfObjectWrapper.ᜂ(infoEntry) as PdfDictionaryObject;
            }
            else
            {
                PdfReferenceObject reference = new PdfReferenceObject(infoEntry);
                info = PdfObjectWrapper.ᜂ((IPdfPrimitive)reference) as PdfDictionaryObject;
            }
        }

        // For encrypted documents with XMP metadata, each info entry that exists is overwritten
        // when the matching non-empty XMP value differs. Dates are written with the format string
        // given to ToString.
        if (info != null && isEncrypted && Catalog.ᜊ() != null)
        {
            XmpMetadata xmp = Catalog.ᜊ();

            if (info.ᜆ(Pdf3DAnnotation.b("", 6))
                && xmp.PDFSchema != null
                && xmp.PDFSchema.ᜅ() != string.Empty
                && xmp.PDFSchema.ᜅ() != (info.ᜈ(Pdf3DAnnotation.b("", 6)) as PdfStringObject).ᜆ())
            {
                info.ᜀ(Pdf3DAnnotation.b("", 6), (IPdfPrimitive)new PdfStringObject(xmp.PDFSchema.ᜅ()));
            }

            if (info.ᜆ(Pdf3DAnnotation.b("", 6))
                && xmp.DublinCoreSchema.ᜍ().ᜄ() != null
                && xmp.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                && xmp.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(Pdf3DAnnotation.b("", 6)) as PdfStringObject).ᜆ())
            {
                info.ᜀ(Pdf3DAnnotation.b("", 6), (IPdfPrimitive)new PdfStringObject(xmp.DublinCoreSchema.ᜍ().ᜄ()[0]));
            }

            if (info.ᜆ(Pdf3DAnnotation.b("", 6))
                && xmp.DublinCoreSchema != null
                && xmp.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                && xmp.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(Pdf3DAnnotation.b("", 6)) as PdfStringObject).ᜆ())
            {
                info.ᜀ(Pdf3DAnnotation.b("", 6), (IPdfPrimitive)new PdfStringObject(xmp.DublinCoreSchema.ᜂ().ᜀ()));
            }

            if (info.ᜆ(Pdf3DAnnotation.b("", 6))
                && xmp.BasicSchema != null
                && xmp.BasicSchema.ᜌ() != string.Empty
                && xmp.BasicSchema.ᜌ() != (info.ᜈ(Pdf3DAnnotation.b("", 6)) as PdfStringObject).ᜆ())
            {
                info.ᜀ(Pdf3DAnnotation.b("", 6), (IPdfPrimitive)new PdfStringObject(xmp.BasicSchema.ᜌ()));
            }

            if (info.ᜆ(Pdf3DAnnotation.b("", 6))
                && xmp.BasicSchema != null
                && xmp.BasicSchema.ᜅ().ToString() != string.Empty
                && xmp.BasicSchema.ᜅ().ToString() != (info.ᜈ(Pdf3DAnnotation.b("", 6)) as PdfStringObject).ᜆ())
            {
                DateTime date = xmp.BasicSchema.ᜅ();
                info.ᜀ(Pdf3DAnnotation.b("", 6), (IPdfPrimitive)new PdfStringObject(date.ToString(Pdf3DAnnotation.b("", 6))));
            }

            if (info.ᜆ(Pdf3DAnnotation.b("", 6))
                && xmp.BasicSchema != null
                && xmp.BasicSchema.ᜋ().ToString() != string.Empty
                && xmp.BasicSchema.ᜋ().ToString() != (info.ᜈ(Pdf3DAnnotation.b("", 6)) as PdfStringObject).ᜆ())
            {
                DateTime date = xmp.BasicSchema.ᜋ();
                info.ᜀ(Pdf3DAnnotation.b("", 6), (IPdfPrimitive)new PdfStringObject(date.ToString(Pdf3DAnnotation.b("", 6))));
            }
        }

        if (info != null)
        {
            // The raw info dictionary is mapped to the wrapper's primitive, so later lookups of
            // that dictionary resolve to this object.
            documentInformation = new PdfDocumentInformation(info, Catalog);
            PdfObjects.ᜀ((IPdfPrimitive)info, ((IPdfWrapper)documentInformation).ᜀ());
        }
    }

    /// <summary>
    /// Runs only when the cross table reports an encryption dictionary. The trailer must have an ID
    /// entry, or PdfDocumentException is thrown, and its first element is passed to the handler
    /// along with the password. A rejected password closes the document before throwing.
    /// </summary>
    private bool CheckEncryption()
    {
        bool encrypted = false;
        PdfDictionaryObject trailer = CrossTable.ᜋ();
        PdfDictionaryObject encrypt = CrossTable.ᜇ();

        if (encrypt != null)
        {
            if (password == null)
                password = string.Empty;

            IPdfPrimitive idEntry = trailer.ᜈ(Pdf3DAnnotation.b("", 2));
            if (idEntry == null)
                throw new PdfDocumentException(Pdf3DAnnotation.b("", 2));

            sprẘ documentId = idEntry as sprẘ;
            PdfStringObject firstId = documentId.ᜂ(0) as PdfStringObject;
            encrypted = true;
            PdfEncryptionHandler handler = new PdfEncryptionHandler();

            if (encrypt != null && encrypt.ᜆ(Pdf3DAnnotation.b("", 2)))
            {
                handler.ᜁ((encrypt.ᜈ(Pdf3DAnnotation.b("", 2)) as PdfBooleanObject).ᜃ());
            }

            handler.ᜁ(encrypt);
            if (!handler.ᜀ(password, firstId))
            {
                Close(true);
                throw new PdfDocumentException(Pdf3DAnnotation.b("", 2));
            }

            // On success the handler is installed both as the document's encryptor and on the
            // cross table, so objects read after this point go through it.
            encrypt.ᜃ(false);
            PdfSecurity security = new PdfSecurity();
            security.Encryptor = handler;
            base.ᜀ(security);
            CrossTable.ᜀ(handler);
        }

        return encrypted;
    }

    /// <summary>
    /// When the first lookup yields an empty sprẘ and the catalog has the checked key, the
    /// dictionary is resolved again from the catalog. The result is null when no dictionary is
    /// found.
    /// </summary>
    private PdfDictionaryObject GetFormDictionary()
    {
        PdfCatalogObject catalog = Catalog;
        PdfDictionaryObject dictionary = PdfObjectWrapper.ᜂ(catalog.ᜈ(Pdf3DAnnotation.b("", 9))) as PdfDictionaryObject;
        sprẘ fields = new sprẘ();

        if (dictionary != null && dictionary.ᜆ(Pdf3DAnnotation.b("", 9)))
        {
            fields = dictionary.ᜈ(Pdf3DAnnotation.b("", 9)) as sprẘ;
        }

        if (catalog.ᜆ(Pdf3DAnnotation.b("", 9)) && fields.ᜈ() == 0)
        {
            dictionary = PdfObjectWrapper.ᜂ(catalog.ᜈ(Pdf3DAnnotation.b("", 9))) as PdfDictionaryObject;
        }

        return dictionary;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary.
    /// </summary>
    private PdfDictionaryObject GetAttachmentsDictionary()
    {
        PdfCatalogObject catalog = Catalog;
        return PdfObjectWrapper.ᜂ(catalog.ᜈ(Pdf3DAnnotation.b("", 3))) as PdfDictionaryObject;
    }

    /// <summary>
    /// Page labels are rebuilt only when AddPageNumber was called; the cross table then writes the
    /// objects through the writer.
    /// </summary>
    private void WriteDocument(PdfFileWriter writer)
    {
        writer.ᜀ((PdfDocumentBase)this);
        if (pageNumbersAdded)
        {
            this.BuildPageTree();
        }

        CrossTable.ᜅ(writer);
        PdfCrossTableWriter tableWriter = new PdfCrossTableWriter(writer);
        base.ᜀ(tableWriter);
    }

    /// <summary>
    /// Copies the whole of openStream, from position 0, into the writer with a single Read, so
    /// anything written afterwards follows the original bytes.
    /// </summary>
    private void WriteOriginalContent(PdfFileWriter writer)
    {
        long length = openStream.Length;
        byte[] bytes = new byte[length];
        openStream.Position = 0L;
        openStream.Read(bytes, 0, (int)length);
        writer.ᜀ(bytes);
    }

    /// <summary>
    /// Reads the entire stream from position 0, which needs Length and Position support. Trailing
    /// zero bytes are dropped: a 10-byte input ending in 3 zero bytes becomes a 7-byte
    /// MemoryStream. The result is returned positioned at its end.
    /// </summary>
    private Stream CopyStream(Stream stream)
    {
        byte[] bytes = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(bytes, 0, bytes.Length);

        int last = bytes.Length - 1;
        while (bytes[last] == 0)
            last--;

        byte[] trimmed = new byte[last + 1];
        Array.Copy(bytes, trimmed, last + 1);

        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);

        return result;
    }
}
