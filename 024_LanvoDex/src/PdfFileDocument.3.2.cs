/*
 * Loads a PDF from a stream and writes it back to a stream or to its source file. ReadCrossTable
 * is the load sequence, and its order matters: it stores the stream and builds the serializer,
 * sections and CrossTableReader, then checks security, builds the catalog, reads the document
 * information, the header version and one catalog flag. Each step reads the CrossTable,
 * isEncrypted or Catalog values set by an earlier one. Public Save either appends to a copy of the
 * original bytes or rewrites through a temporary CrossTableReader, and both paths end in the
 * private Save(OutputWriter).
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.Actions;
using LanvoDex.Bookmarks;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class PdfFileDocument
{
    #region Private section

    /// <summary>
    /// A null path throws ArgumentNullException and a missing file throws ArgumentException. An
    /// existing file opens read-write unless it has the ReadOnly attribute, in which case it opens
    /// read-only.
    /// </summary>
    private static Stream GetFileStream(string path)
    {
        FileInfo info;
        bool readOnly;
        if (path == null)
            throw new ArgumentNullException("path");
        if (File.Exists(path))
            info = new FileInfo(path);
        else
            throw new ArgumentException(PdfNamedAction.b("",17), PdfNamedAction.b("", 17));
        readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;

        if (readOnly == false)
        {
            try
            {
                // FileShare.Read lets other readers open the file while this handle has write
                // access; if the file is locked or another process is writing, the IOException is
                // caught and the file opens read-only instead.
                return info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                return info.OpenRead();
            }
        }
        else
            return info.OpenRead();
    }

    /// <summary>
    /// The caller's array is wrapped in a MemoryStream; a null array throws ArgumentNullException
    /// before any stream is made.
    /// </summary>
    private static Stream GetStream(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        return new MemoryStream(buffer);
    }

    /// <summary>
    /// Saves the document to the existent file on the disk.
    /// </summary>       
    public void SaveToFile()
    {
        // Serializes the document into the in-memory buffer field first; the stream must be
        // writable, or a PdfException is thrown before any output is written to it.
        Save(buffer);
        if (!stream.CanWrite)
            throw new PdfException(PdfNamedAction.b("", 9));
        OutputWriter fileStream = new OutputWriter(stream);
        try
        {
            // In incremental mode the writer moves to the end so only the cross-table output is
            // appended; otherwise the public Save(Stream) overload rewrites the stream from the
            // start with its own writer.
            if (FileStructure.IncrementalUpdate)
            {
                fileStream.Position = fileStream.Length;
                Save(fileStream);
            }
            else
            {
                fileStream.Position = 0;
                Save(stream);
            }
            // For the path overload without a password, the loaded stream is the in-memory copy
            // made by ReadStrem, so the whole updated content is copied back to the file on disk
            // here.
            if (!string.IsNullOrEmpty(filePath))
            {
                Stream fs = new FileStream(filePath, FileMode.Open, FileAccess.Write);
                try
                {
                    // The length is cast to int, and the whole stream is read into one array and
                    // written to the file in a single call.
                    int count = (int)stream.Length;
                    stream.Position = 0;
                    byte[] bufferNew = new byte[count];
                    stream.Read(bufferNew, 0, count);
                    fs.Write(bufferNew, 0, count);
                    fs.Flush();
                }
                finally
                {
                    if (fs != null)
                        fs.Dispose();
                }
            }
        }
        finally
        {
            if (fileStream != null)
                ((IDisposable)fileStream).Dispose();
        }
    }

    /// <summary>
    /// Creates Widget form for the document if needed.
    /// </summary>
    public void CreateForm()
    {
        // Does nothing when a form widget already exists; otherwise the new widget is stored by
        // reference under the AcroForm catalog entry and also handed to the catalog.
        if (formWidget == null)
        {
            formWidget = new PdfFormWidget(CrossTable);
            Catalog.SetProperty("AcroForm", new PdfReference((IPdfElement)formWidget));
            Catalog.SetForm(formWidget);
        }
    }

    /// <summary>
    /// Creates attachments list for the document.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachmentsCollection()
    {
        // Each call replaces any existing attachments collection; the catalog's names object is
        // created first so the embedded files can be attached to it.
        attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.CreateNames();
        Catalog.Names.SetEmbeddedFiles(attachments);
        return attachments;
    }

    /// <summary>
    /// Creates bookmark collection.
    /// </summary>
    public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarkCollection()
    {
        // The new empty collection is kept in the field and referenced from the catalog; the
        // Bookmarks getter calls this when the catalog has no Outlines entry.
        bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
        Catalog.SetProperty(PdfNamedAction.b("", 12), new PdfReference((IPdfElement)bookmarks));
        return bookmarks;
    }

    /// <summary>
    /// Saves the document as a stream.
    /// </summary>
    /// <param name="stream">The stream to write file to.</param>
    public override void Save(Stream stream)
    {
        // PreSave always runs first. The incremental path is taken only when three things hold:
        // Security.Enabled matches the encryption state found at load, the file was unencrypted or
        // its encryptor no longer reports IsEncrypted, and IncrementalUpdate is on. For example,
        // an unencrypted file with security off appends, but turning security on forces a full
        // rewrite.
        CrossTableReader crossTable = null;
        OutputWriter fileWriter = new OutputWriter(stream);
        try
        {
            PreSave();
            if (Security.Enabled == isEncrypted && (!isEncrypted || !Security.Encryptor.IsEncrypted) && FileStructure.IncrementalUpdate == true)
            {
                WriteOriginal(fileWriter);
                Save(fileWriter);
                return;
            }
            // A full rewrite uses a fresh CrossTableReader with the same object count and encrypt
            // dictionary; the finally block puts the loaded one back even if writing throws, so
            // the document stays usable.
            crossTable = CrossTable;
            CrossTable = new CrossTableReader(crossTable.Count, crossTable.EncryptDictionary);
            CrossTable.Document = this;
            try
            {
                Save(fileWriter);
            }
            finally
            {
                CrossTable = crossTable;
            }
        }
        finally
        {
            if (fileWriter != null)
                ((IDisposable)fileWriter).Dispose();
        }
    }

    #region private

    /// <summary>
    /// Reads the first token from position 0 and returns silently unless it has the expected
    /// prefix. The next token is looked up in a static version table built lazily once and shared
    /// by every document; an unknown token leaves FileStructure unchanged.
    /// </summary>
    private void ReadFileStructure()
    {
        PdfReader reader = new PdfReader(stream);
        reader.Position = 0;
        string token = reader.GetNextToken();
        if (!token.StartsWith(PdfNamedAction.b("", 12)))
            return;
        token = reader.GetNextToken();
        if (token == null)
            return;
        if (VersionNames.Versions == null)
        {
            Dictionary<string, int> versions = new Dictionary<string, int>(7);
            versions.Add(PdfNamedAction.b("", 12), 0);
            versions.Add(PdfNamedAction.b("", 12), 1);
            versions.Add(PdfNamedAction.b("", 12), 2);
            versions.Add(PdfNamedAction.b("", 12), 3);
            versions.Add(PdfNamedAction.b("", 12), 4);
            versions.Add(PdfNamedAction.b("", 12), 5);
            versions.Add(PdfNamedAction.b("", 12), 6);
            VersionNames.Versions = versions;
        }
        int index;
        if (!VersionNames.Versions.TryGetValue(token, out index))
            return;
        // The index order does not follow version order; only index 3 also turns off
        // IncrementalUpdate.
        switch (index)
        {
            case 0:
                FileStructure.Version = PdfVersion.Version1_4; break;
            case 1:
                FileStructure.Version = PdfVersion.Version1_0; break;
            case 2:
                FileStructure.Version = PdfVersion.Version1_1; break;
            case 3:
                FileStructure.Version = PdfVersion.Version1_2;
                FileStructure.IncrementalUpdate = false;
                break;
            case 4:
                FileStructure.Version = PdfVersion.Version1_3; break;
            case 5:
                FileStructure.Version = PdfVersion.Version1_5; break;
            case 6:
                FileStructure.Version = PdfVersion.Version1_6; break;
        }
    }

    /// <summary>
    /// The stream must be readable and seekable, or an ArgumentException is thrown before any state
    /// is set. CrossTable must exist before InitSecurityStatus reads the trailer, and isEncrypted
    /// and Catalog must exist before ReadDocumentInformation uses them.
    /// </summary>
    private void ReadCrossTable(Stream stream)
    {
        if (!(stream.CanRead) || !(stream.CanSeek))
            throw (new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13)));
        this.stream = stream;
        CrossTableSerializer serializer = new CrossTableSerializer();
        Serializer = serializer;
        m_sections = new PdfSectionCollection(this);
        CrossTableReader crossTable = new CrossTableReader(stream);
        crossTable.Document = this;
        CrossTable = crossTable;
        isEncrypted = InitSecurityStatus();
        Catalog = InitCatalog();
        ReadDocumentInformation();
        ReadFileStructure();
        InitializeFileStructure();
    }

    /// <summary>
    /// Sets TaggedPdf only when the catalog holds this dictionary and the dictionary has the key;
    /// otherwise the current value stays.
    /// </summary>
    private void InitializeFileStructure()
    {
        ObjectDictionary markInfoDictionary = CrossTable.DocumentCatalog[PdfNamedAction.b("", 11)] as ObjectDictionary;
        if ((markInfoDictionary != null) && (markInfoDictionary.ContainsKey(PdfNamedAction.b("", 11))))
            FileStructure.TaggedPdf = (markInfoDictionary[PdfNamedAction.b("", 11)] as PdfBoolean).Value;
    }

    /// <summary>
    /// Finds the trailer's information dictionary. When the file is encrypted and the catalog has
    /// XMP metadata, each entry is overwritten with the XMP value if the entry exists and the value
    /// is non-empty and different. The two dates are then formatted with a fixed format string.
    /// </summary>
    private void ReadDocumentInformation()
    {
        ObjectDictionary mdobject = null;
        IPdfPrimitive infoObject = CrossTable.Trailer[PdfNamedAction.b("", 9)];
        if (infoObject != null)
            mdobject = CrossTableReader.Dereference(new PdfReference(infoObject)) as ObjectDictionary;

        if (mdobject != null && isEncrypted && Catalog.Metadata != null)
        {
            XmpMetadata metadata = Catalog.Metadata;
            if (mdobject.ContainsKey(PdfNamedAction.b("", 9)) && metadata.PDFSchema != null
                && metadata.PDFSchema.Producer != string.Empty
                && metadata.PDFSchema.Producer != (mdobject[PdfNamedAction.b("", 9)] as PdfString).Value)
                mdobject[PdfNamedAction.b("", 9)] = new PdfString(metadata.PDFSchema.Producer);

            if (mdobject.ContainsKey(PdfNamedAction.b("", 9)) && metadata.DublinCoreSchema.Creator.Items != null
                && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
                && metadata.DublinCoreSchema.Creator.Items[0] != (mdobject[PdfNamedAction.b("", 9)] as PdfString).Value)
                mdobject[PdfNamedAction.b("", 9)] = new PdfString(metadata.DublinCoreSchema.Creator.Items[0]);

            if (mdobject.ContainsKey(PdfNamedAction.b("", 9)) && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.Title.DefaultText != string.Empty
                && metadata.DublinCoreSchema.Title.DefaultText != (mdobject[PdfNamedAction.b("", 9)] as PdfString).Value)
                mdobject[PdfNamedAction.b("", 9)] = new PdfString(metadata.DublinCoreSchema.Title.DefaultText);

            if (mdobject.ContainsKey(PdfNamedAction.b("", 9)) && metadata.BasicSchema != null
                && metadata.BasicSchema.CreatorTool != string.Empty
                && metadata.BasicSchema.CreatorTool != (mdobject[PdfNamedAction.b("", 9)] as PdfString).Value)
                mdobject[PdfNamedAction.b("", 9)] = new PdfString(metadata.BasicSchema.CreatorTool);

            if (mdobject.ContainsKey(PdfNamedAction.b("", 9)) && metadata.BasicSchema != null
                && metadata.BasicSchema.CreateDate.ToString() != string.Empty
                && metadata.BasicSchema.CreateDate.ToString() != (mdobject[PdfNamedAction.b("", 9)] as PdfString).Value)
                mdobject[PdfNamedAction.b("", 9)] = new PdfString(metadata.BasicSchema.CreateDate.ToString(PdfNamedAction.b("", 9)));

            if (mdobject.ContainsKey(PdfNamedAction.b("", 9)) && metadata.BasicSchema != null
                && metadata.BasicSchema.ModifyDate.ToString() != string.Empty
                && metadata.BasicSchema.ModifyDate.ToString() != (mdobject[PdfNamedAction.b("", 9)] as PdfString).Value)
                mdobject[PdfNamedAction.b("", 9)] = new PdfString(metadata.BasicSchema.ModifyDate.ToString(PdfNamedAction.b("", 9)));
        }

        // Wraps the dictionary and registers it in PdfObjects against the wrapper's element, so
        // the DocumentInformation getter returns this cached wrapper.
        if (mdobject != null)
        {
            documentInformation = new PdfDocumentInformation(mdobject, Catalog);
            PdfObjects.SetItem(mdobject, ((IPdfElement)documentInformation).Element);
        }
    }

    /// <summary>
    /// Returns false without a password check when there is no encrypt dictionary or its boolean
    /// flag is false; the flag counts as true when absent. A null password is checked as an empty
    /// string.
    /// </summary>
    private bool InitSecurityStatus()
    {
        bool encrypted = false;
        ObjectDictionary trailerObject = CrossTable.Trailer;
        ObjectDictionary encryptDictionary = CrossTable.EncryptDictionary;
        bool encryptMetadata = true;
        if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfNamedAction.b("", 17)))
            encryptMetadata = (encryptDictionary[PdfNamedAction.b("", 17)] as PdfBoolean).Value;
        if (encryptDictionary == null || !encryptMetadata)
        {
            return false;
        }
        if (password == null)
            password = string.Empty;
        // The trailer must carry an ID entry, or a PdfDocumentException is thrown; only the
        // array's first element is passed to the password check.
        IPdfPrimitive idObject = trailerObject[PdfNamedAction.b("", 17)];
        if (idObject == null)
        {
            throw (new PdfDocumentException(PdfNamedAction.b("", 17)));
        }
        PdfArray idArray = idObject as PdfArray;
        PdfString id = idArray[0] as PdfString;
        encrypted = true;
        StandardEncryptor encryptor = new StandardEncryptor();
        encryptor.ReadFromDictionary(encryptDictionary);
        // On a wrong password the document is fully closed before the exception, which releases
        // the stream and clears the collections.
        if (!encryptor.CheckPassword(password, id))
        {
            Close(true);
            throw (new PdfDocumentException(PdfNamedAction.b("", 17)));
        }
        // On success the same encryptor is given to the new PdfSecurity and to the cross table.
        encryptDictionary.Encrypt = false;
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        SetSecurity(security);
        CrossTable.Encryptor = encryptor;

        return encrypted;
    }

    /// <summary>
    /// Wraps the raw catalog dictionary, registers the mapping in PdfObjects, and checks its form
    /// entry before the catalog is returned.
    /// </summary>
    private PdfCatalog InitCatalog()
    {
        PdfCatalog obj1 = new PdfCatalog(this, CrossTable.DocumentCatalog);
        PdfObjects.SetItem(CrossTable.DocumentCatalog, obj1);
        CheckForm(obj1);
        return obj1;
    }

    /// <summary>
    /// Sets IsExternalSecurityManagerSet when the form entry, held either as a reference or as a
    /// dictionary, contains the checked key; with no form entry nothing changes.
    /// </summary>
    private void CheckForm(ObjectDictionary catalog)
    {
        if (!catalog.ContainsKey(PdfNamedAction.b("", 3)))
            return;
        if (catalog[PdfNamedAction.b("", 3)] is PdfReference)
        {
            PdfReference reference = catalog[PdfNamedAction.b("", 3)] as PdfReference;
            ObjectDictionary form = reference.Object as ObjectDictionary;
            if (form != null && form.ContainsKey(PdfNamedAction.b("", 3)))
            {
                IsExternalSecurityManagerSet = true;
                return;
            }
            if (form != null && form.ContainsKey(PdfNamedAction.b("", 3)))
            {
                IsExternalSecurityManagerSet = true;
                return;
            }
        }
        else if (catalog[PdfNamedAction.b("", 3)] is ObjectDictionary)
        {
            ObjectDictionary form = catalog[PdfNamedAction.b("", 3)] as ObjectDictionary;
            if (form.ContainsKey(PdfNamedAction.b("", 3)))
            {
                IsExternalSecurityManagerSet = true;
                return;
            }
            if (form.ContainsKey(PdfNamedAction.b("", 3)))
                IsExternalSecurityManagerSet = true;
        }
    }

    /// <summary>
    /// Yields null when the catalog entry is missing or does not resolve to a dictionary.
    /// </summary>
    private ObjectDictionary GetFormDictionary()
    {
        PdfCatalog catalog = Catalog;
        return CrossTableReader.Dereference(catalog[PdfNamedAction.b("", 0)]) as ObjectDictionary;
    }

    private ObjectDictionary GetNamesDictionary()
    {
        PdfCatalog catalog = Catalog;
        return CrossTableReader.Dereference(catalog[PdfNamedAction.b("", 14)]) as ObjectDictionary;
    }

    /// <summary>
    /// Applies pending page labels before the cross table writes its objects, then records a new
    /// XRefTable over the same writer as CrossReferenceTable. pageNumbersModified is not reset
    /// here, so labels are applied again on each save.
    /// </summary>
    private void Save(OutputWriter fileWriter)
    {
        fileWriter.Document = this;
        if (pageNumbersModified)
            ApplyPageNumbers();
        CrossTable.Save(fileWriter);
        XRefTable xrefTable = new XRefTable(fileWriter);
        CrossReferenceTable = xrefTable;
    }

    /// <summary>
    /// Copies the whole loaded stream from position 0 into the writer, with the length cast to int;
    /// the incremental path then appends after these bytes.
    /// </summary>
    private void WriteOriginal(OutputWriter fileWriter)
    {
        long length = stream.Length;
        byte[] data = new byte[length];
        stream.Position = 0;
        stream.Read(data, 0, (int)length);
        fileWriter.Write(data);
    }

    /// <summary>
    /// Reads the whole input, strips trailing zero bytes and returns a new expandable MemoryStream
    /// with the rest, left positioned at its end. For example, a 10-byte input ending in three
    /// zeros moves end from 9 to 6 and keeps 7 bytes.
    /// </summary>
    private Stream ReadStrem(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, data.Length);
        int end = data.Length - 1;
        while (data[end] == 0)
            end--;
        byte[] trimmed = new byte[end + 1];
        Array.Copy(data, trimmed, end + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        // The caller's stream is disposed here, so a file opened by GetFileStream is closed and
        // only the memory copy stays with the document.
        stream.Dispose();
        return result;
    }

    #endregion

    #endregion
}
