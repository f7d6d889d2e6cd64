/*
 * Loads a Word document from a file path or stream into a Document, either as a packaged archive
 * (possibly password protected) or as a single XML stream whose parts are collected into an
 * OpcPackage. The archive path decrypts if needed, opens a PackageArchive and builds the package
 * from it, while the XML path reads the stream into a package directly; both then run the same
 * chain of detection and part processing. The reader keeps shared state in fields: the archive,
 * the target document, the isLastRun flag that DetectFormat consults, and the main part name it
 * records.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;

internal partial class DocxReader : IDisposable
{
    #region Methods for DOC
    /// <summary>
    /// Null or empty paths raise ArgumentOutOfRangeException; the file is opened read-only and
    /// disposed in the finally block even when loading throws.
    /// </summary>
    internal Document LoadFromFile(string A_0, Document A_1)
    {
        if (A_0 == null || A_0.Length <= 0)
        {
            throw new ArgumentOutOfRangeException("filePath");
        }
        FileStream fileStream = new FileStream(A_0, FileMode.Open, FileAccess.Read);
        try
        {
            return LoadFromStream(fileStream, A_1);
        }
        finally
        {
            fileStream.Dispose();
        }
    }

    internal Document LoadFromStream(Stream A_0, Document A_1)
    {
        // A new archive is created on every call, replacing any left in the field from an earlier
        // load.
        archive = new PackageArchive();
        // Encrypted input is not opened directly; DecryptStream yields a separate stream with the
        // decrypted bytes, and that stream is what the archive reads.
        if (!A_1.IsEncrypted(A_0))
        {
            archive.Open(A_0, false);
        }
        else
        {
            Stream tempStream = DecryptStream(A_0, A_1);
            archive.Open(tempStream, false);
        }

        // The document field is set before BuildDocument runs, so the processing steps can reach
        // the target through the field as well as the argument.
        document = A_1;
        BuildDocument(A_1);
        return A_1;
    }
    #endregion

    #region Methods for Docx
    /// <summary>
    /// Same contract as LoadFromFile: empty or null paths throw, and the read-only stream is
    /// released whether or not parsing succeeds.
    /// </summary>
    internal Document LoadWordXmlFromFile(string A_0, Document A_1)
    {
        if (A_0 == null || A_0.Length <= 0)
        {
            throw new ArgumentOutOfRangeException("filePath");
        }
        FileStream fileStream = new FileStream(A_0, FileMode.Open, FileAccess.Read);
        try
        {
            return LoadWordXml(fileStream, A_1);
        }
        finally
        {
            fileStream.Dispose();
        }
    }

    internal Document LoadWordXml(Stream A_0, Document A_1)
    {
        // Setting isLastRun makes DetectFormat label the result WordXml and skip its scan of the
        // main part; LoadFromStream does not set this flag itself.
        isLastRun = true;
        OpcPackage package = ReadPackage(A_0);
        document = A_1;
        ApplyPackage(package, A_1);
        return A_1;
    }

    //for wordml
    internal OpcPackage ReadPackage(Stream A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("stream");
        }
        OpcPackage package = new OpcPackage();
        List<ToSteamRead> customXmlPartsList = new List<ToSteamRead>();
        // Rewinding to the start requires a seekable stream, and the XmlReader created next is
        // never disposed here.
        A_0.Position = 0;
        XmlReader reader = XmlReader.Create(A_0);
        reader.Read();
        while (!reader.EOF)
        {
            // Only elements named "document" are examined in depth; any other node just advances
            // the outer reader.
            if (reader.LocalName == "document")
            {
                string name = string.Empty;
                string parent = string.Empty;
                // The document element is copied into its own memory stream and parsed with a
                // second reader, so the outer reader's position is independent of the inner walk.
                using (MemoryStream s = CopyNodeToStream(reader))
                {
                    s.Position = 0;
                    XmlReader partReader = XmlReader.Create(s);
                    partReader.Read();
                    while (!partReader.EOF)
                    {
                        string localName = partReader.LocalName;
                        if (localName == "binData")
                        {
                            // Both name and parent are taken from the same "name" attribute in the
                            // element's own namespace, and they stay set for parts created later
                            // in the same walk.
                            name = partReader.GetAttribute("name", partReader.NamespaceURI);
                            parent = partReader.GetAttribute("name", partReader.NamespaceURI);
                        }
                        else if (localName == "binData")
                        {
                            string content = partReader.ReadInnerXml();
                            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(content));
                            ToSteamRead customXmlPart = new ToSteamRead(stream);
                            customXmlPart.SetId(name);
                            customXmlPart.SetSourceId(parent);
                            customXmlPartsList.Add(customXmlPart);
                            content = null;
                        }
                        else if (localName == "binData")
                        {
                            string text = partReader.ReadInnerXml().Trim();
                            byte[] data = Convert.FromBase64String(text);
                            MemoryStream stream = new MemoryStream(data);
                            ToSteamRead customXmlPart = new ToSteamRead(stream);
                            customXmlPart.SetId(name);
                            customXmlPart.SetSourceId(parent);
                            customXmlPartsList.Add(customXmlPart);
                            data = null;
                            text = null;
                        }

                        // Each pass reads one node and then calls SkipToElement before checking
                        // EOF again, which is what moves the inner loop forward.
                        partReader.Read();
                        SkipToElement(partReader);
                    }
                    partReader.Close();
                }
            }
            else
            {
                reader.Read();
            }

            SkipToElement(reader);
        }

        package.AddParts(customXmlPartsList);
        customXmlPartsList.Clear();
        customXmlPartsList = null;
        return package;
    }

    private Stream DecryptStream(Stream A_0, Document A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("cryptoStream");
        }
        Stream memoryStream = new MemoryStream();
        // The flag records whether one of the two known encryption schemes matched, so an
        // unrecognised type ends in the ApplicationException below rather than returning the empty
        // MemoryStream.
        bool file_decrypted = false;
        // The encrypted package is disposed at the end of the using block, so storage reading and
        // decryption both finish inside it.
        DocxPackageWriter pwd = A_1.GetEncryptedPackage(A_0);
        using (pwd)
        {
            EncryptedStorage storage = pwd.GetStorage();
            BinaryHelper edp = new BinaryHelper();
            BinaryHelper.EncrytionType eType = edp.GetEncryptionType(storage);
            switch (eType)
            {
                case BinaryHelper.EncrytionType.Standard:
                    {
                        file_decrypted = true;
                        StandardDecryptor sDecrypt = new StandardDecryptor();
                        sDecrypt.Initialize(storage);
                        // The document's OpenPassword is checked before decrypting; a mismatch
                        // throws PasswordErrorException and nothing is decrypted.
                        if (sDecrypt.CheckPassword(A_1.OpenPassword))
                        {
                            memoryStream = sDecrypt.Decrypt();
                        }
                        else
                        {
                            throw new PasswordErrorException("Can not open with this password !");
                        }
                    }
                    break;
                case BinaryHelper.EncrytionType.Agile:
                    {
                        file_decrypted = true;
                        AgileDecryptor Decrypt = new AgileDecryptor();
                        Decrypt.Initialize(storage);
                        if (Decrypt.CheckPassword(A_1.OpenPassword))
                        {
                            memoryStream = Decrypt.Decrypt();
                        }
                        else
                        {
                            throw new PasswordErrorException("Can not open with this password !");
                        }
                    }
                    break;
            }
        }

        if (!file_decrypted)
        {
            throw new ApplicationException("File is not encrypted");
        }
        return memoryStream;
    }

    /// <summary>
    /// The package is loaded from the archive field, which LoadFromStream must have opened first.
    /// </summary>
    private void BuildDocument(Document A_0)
    {
        OpcPackage package = new OpcPackage();
        package.Load(archive);
        // DocxPackage is assigned before DetectFormat because that method reads the main part
        // through the document's package.
        A_0.DocxPackage = package;
        DetectFormat(A_0);
        LoadCustomXmlParts(package);
        ReadGlossary(package);
        ReadCustomParts(package);
        ProcessParts(package);
        // The archive is closed only after every processing step has run on the package loaded
        // from it.
        archive.Close();
    }

    /// <summary>
    /// Runs the same sequence as BuildDocument on a package that is already built, with no archive
    /// to load from or close.
    /// </summary>
    private void ApplyPackage(OpcPackage A_0, Document A_1)
    {
        A_1.DocxPackage = A_0;
        DetectFormat(A_1);
        LoadCustomXmlParts(A_0);
        ReadGlossary(A_0);
        ReadCustomParts(A_0);
        ProcessParts(A_0);
    }

    private void DetectFormat(Document A_0)
    {
        // When isLastRun is set, the format is fixed to WordXml and none of the checks below run.
        if (isLastRun)
        {
            A_0.DetectedFormatType = FileFormat.WordXml;
            return;
        }

        bool content = false;
        // Docx is the default; it stays unless one of the matching branches below sets a more
        // specific format and breaks out.
        A_0.DetectedFormatType = FileFormat.Docx;
        XmlReader xmlReader = XmlReader.Create(A_0.DocxPackage.GetParts()[WordDocument.ᜀ].GetStream());
        // Skips declarations and whitespace until the reader sits on the first element, which must
        // carry the expected local name or an XmlException is thrown.
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        if (xmlReader.LocalName != WordDocument.ᜀ)
        {
            throw new XmlException("Not a valid Word2003 ML document");
        }
        xmlReader.Read();
        // Reads node by node until an element with the same local name comes up again, testing
        // qualifying elements with attributes along the way.
        while (xmlReader.LocalName != WordDocument.ᜀ)
        {
            if (xmlReader.LocalName == WordDocument.ᜀ && xmlReader.HasAttributes)
            {
                string contentType = xmlReader.GetAttribute(WordDocument.ᜀ);
                string partName = xmlReader.GetAttribute(WordDocument.ᜀ);
                // A match records the content type attribute in mainPartName and marks content as
                // found, even when no format branch is taken.
                if (contentType.StartsWith(WordDocument.ᜀ) && partName.EndsWith(WordDocument.ᜀ))
                {
                    this.mainPartName = contentType;
                    content = true;
                    if (partName == WordDocument.ᜀ)
                    {
                        A_0.DetectedFormatType = FileFormat.Dotx2010;
                        break;
                    }
                    else if (partName == WordDocument.ᜀ)
                    {
                        A_0.DetectedFormatType = FileFormat.Dotm2010;
                        break;
                    }
                    else if (partName == WordDocument.ᜀ)
                    {
                        A_0.DetectedFormatType = FileFormat.Docm2010;
                        break;
                    }
                }
            }
            xmlReader.Read();
        }

        // The main part stream is rewound so later processing reads it from the start after this
        // scan.
        A_0.DocxPackage.GetParts()[WordDocument.ᜀ].GetStream().Position = 0;
        // If no matching element was found, a part located at "/macrosheet" still counts as
        // content.
        if (!content && A_0.DocxPackage.FindPart("/macrosheet") != null)
        {
            content = true;
        }
        if (!content)
        {
            throw new XmlException(WordDocument.ᜀ);
        }
    }

    /// <summary>
    /// Works on a package and archive supplied by the caller and skips DetectFormat and
    /// ReadGlossary; it does not assign DocxPackage.
    /// </summary>
    internal void Initialize(PackageArchive A_0, OpcPackage A_1, Document A_2)
    {
        this.archive = A_0;
        this.document = A_2;
        LoadCustomXmlParts(A_1);
        ReadCustomParts(A_1);
        ProcessParts(A_1);
        // The archive handed in is closed here, so the caller must not use it after this call
        // returns.
        this.archive.Close();
    }
    #endregion
}
