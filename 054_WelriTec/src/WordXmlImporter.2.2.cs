/*
 * Loads a Word document into a Document from a zip package, an encrypted compound file or a flat
 * XML package. The zip path (LoadFile, LoadStream) reads the archive into Package, decrypting it
 * first when the document reports an encrypted stream, and BuildPackage walks the entries into a
 * DirectoryNode. LoadEncryptedStream instead builds the DirectoryNode from flat XML, and
 * ApplyPackage runs the same steps. Both paths set document and doc.DocxPackage, detect the
 * format, then load custom XML parts, bind the glossary, read parts and process bookmarks, in that
 * order, sharing Package, document, IsSectionBreak and LastText.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using WelriTec;

internal partial class WordXmlImporter : IDisposable
{
    #region Methods

    /// <summary>
    /// Throws ArgumentOutOfRangeException for a null or empty name; the file stream is closed once
    /// LoadStream returns.
    /// </summary>
    internal Document LoadFile(string fileName, Document doc)
    {
        if (fileName != null && fileName.Length != 0)
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                return LoadStream(stream, doc);
        else
            throw new ArgumentOutOfRangeException("file name");
    }

    /// <summary>
    /// Each call replaces Package with a new archive, so entries from an earlier load are not kept.
    /// </summary>
    internal Document LoadStream(Stream stream, Document doc)
    {
        Package = new ZipArchive();
        if (!doc.IsEncryptedStream(stream))
        {
            Package.ReadArchive(stream, false);
        }
        else
        {
            // The decrypted package content is read as the archive in place of the original
            // stream.
            Stream docStream = DecryptStream(stream, doc);
            Package.ReadArchive(docStream, false);
        }
        document = doc;
        BuildPackage(doc);
        return doc;
    }

    internal Document LoadEncryptedFile(string fileName, Document doc)
    {
        if (fileName != null && fileName.Length != 0)
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                return LoadEncryptedStream(stream, doc);
        else
            throw new ArgumentOutOfRangeException("file name");
    }

    /// <summary>
    /// Setting IsSectionBreak makes DetectFormat report WordXml without reading a content types
    /// part; no archive is read, so no entries are released afterwards.
    /// </summary>
    internal Document LoadEncryptedStream(Stream stream, Document doc)
    {
        IsSectionBreak = true;
        DirectoryNode docxPackage = ParseFlatXmlPackage(stream);
        document = doc;
        ApplyPackage(docxPackage, doc);
        return doc;
    }

    /// <summary>
    /// Reads the stream from position 0, so it must be seekable. Each package element is copied to
    /// memory and read by a second reader: a part element records id and name, and the next xmlData
    /// or binaryData element becomes a StreamHolder with those values. A data element that comes
    /// before any part element gets empty strings.
    /// </summary>
    internal DirectoryNode ParseFlatXmlPackage(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        DirectoryNode processor = new DirectoryNode();
        List<StreamHolder> customParts = new List<StreamHolder>();
        stream.Position = 0;
        XmlReader reader = XmlReader.Create(stream);
        reader.Read();
        while (!reader.EOF)
        {
            if (reader.LocalName == "package")
            {
                string id = String.Empty;
                string name = String.Empty;
                bool flag = false;
                using (MemoryStream ms = CopyNodeToStream(reader))
                {
                    ms.Position = 0;
                    XmlReader partReader = XmlReader.Create(ms);
                    partReader.Read();
                    while (!partReader.EOF)
                    {
                        switch (partReader.LocalName)
                        {
                            case "part":
                                id = partReader.GetAttribute("pkg:" + "id", partReader.NamespaceURI);
                                name = partReader.GetAttribute("pkg:" + "name", partReader.NamespaceURI);
                                break;
                            case "xmlData":
                                {
                                    string xml = partReader.ReadInnerXml();
                                    // The inner XML is re-encoded as UTF-8 bytes, whatever
                                    // encoding the source stream used.
                                    MemoryStream xmlStream = new MemoryStream(Encoding.UTF8.GetBytes(xml));
                                    StreamHolder customPart = new StreamHolder(xmlStream);
                                    customPart.Label(id);
                                    customPart.FileName(name);
                                    customParts.Add(customPart);
                                    break;
                                }
                            case "binaryData":
                                {
                                    // Whitespace is trimmed before decoding; text that is still
                                    // not valid base64 makes Convert.FromBase64String throw
                                    // FormatException.
                                    string data = partReader.ReadInnerXml().Trim();
                                    byte[] bytes = Convert.FromBase64String(data);
                                    MemoryStream binaryStream = new MemoryStream(bytes);
                                    StreamHolder customPart = new StreamHolder(binaryStream);
                                    customPart.Label(id);
                                    customPart.FileName(name);
                                    customParts.Add(customPart);
                                    break;
                                }
                        }
                        if (!flag)
                            partReader.Read();
                        SkipToElement(partReader);
                    }
                    partReader.Close();
                }
                SkipToElement(reader);
            }
            else
            {
                reader.Read();
                SkipToElement(reader);
            }
        }
        // The collected parts become the entries of the returned DirectoryNode.
        processor.ProcessEntries(customParts);
        customParts.Clear();
        customParts = null;
        return processor;
    }

    /// <summary>
    /// Only Agile and Standard encryption are handled; each checks doc.Password and throws
    /// PasswordErrorException on a mismatch. Any other version leaves isPassWord false, so
    /// ApplicationException is thrown after the decryptor is disposed.
    /// </summary>
    private Stream DecryptStream(Stream docStream, Document doc)
    {
        if (docStream == null)
            throw new ArgumentNullException("docStream");
        // This empty stream is replaced in either supported branch and is returned only if no
        // branch ran, which cannot happen because the check below throws first.
        Stream docxStreamContent = new MemoryStream();
        bool isPassWord = false; //The document is decrypted for not.
        using (Decryptor decryptor = doc.CreateDecryptor(docStream))
        {
            CompoundStorage2 storage = decryptor.GetStorage();
            CipherUtility cipherUtility = new CipherUtility();
            CipherUtility.EncryptionVersion checkResult = cipherUtility.GetEncryptionVersion(storage);
            switch (checkResult)
            {
                case CipherUtility.EncryptionVersion.Agile:
                    {
                        isPassWord = true;
                        StrongEncryptor strongEncryptor = new StrongEncryptor();
                        strongEncryptor.Initialize(storage);
                        if (!strongEncryptor.VerifyPassword(doc.Password))
                            throw new PasswordErrorException("The password is incorrect.");
                        docxStreamContent = strongEncryptor.DecryptStream();
                        break;
                    }
                case CipherUtility.EncryptionVersion.Standard:
                    {
                        isPassWord = true;
                        EncryptedPackage encryptedPackage = new EncryptedPackage();
                        encryptedPackage.Initialize(storage);
                        if (!encryptedPackage.VerifyPassword(doc.Password))
                            throw new PasswordErrorException("The password is incorrect.");
                        docxStreamContent = encryptedPackage.DecryptStream();
                        break;
                    }
            }
        }
        if (!isPassWord)
            throw new ApplicationException("Unsupported encryption version.");
        return docxStreamContent;
    }

    private void BuildPackage(Document doc)
    {
        DirectoryNode processor = new DirectoryNode();
        processor.WalkEntries(Package);
        // doc.DocxPackage must be set before DetectFormat, which reads the content types part
        // through it.
        doc.DocxPackage = processor;
        DetectFormat(doc);
        LoadCustomXmlParts(processor);
        BindGlossaryPart(processor);
        ReadPackageParts(processor);
        ProcessBookmarks(processor);
        // Entries are released only after every part has been read from the archive.
        Package.ReleaseEntries();
    }

    private void ApplyPackage(DirectoryNode processorNew, Document doc)
    {
        doc.DocxPackage = processorNew;
        DetectFormat(doc);
        LoadCustomXmlParts(processorNew);
        BindGlossaryPart(processorNew);
        ReadPackageParts(processorNew);
        ProcessBookmarks(processorNew);
    }

    /// <summary>
    /// Defaults to Docx and scans the Override elements of the content types part until it reaches
    /// the element named Types again. An override whose PartName starts with /word/ and whose
    /// ContentType ends with .main+xml counts as the main part, and its name goes into LastText.
    /// Example: "/word/document.xml" with the wordprocessingml document type keeps Docx and the
    /// scan goes on. A template, macro template or macro document type sets its format and stops at
    /// that override.
    /// </summary>
    private void DetectFormat(Document doc)
    {
        if (IsSectionBreak)
        {
            doc.DetectedFormatType = FileFormat.WordXml;
            return;
        }
        bool hasMainPart = false;
        doc.DetectedFormatType = FileFormat.Docx;
        XmlReader reader = XmlReader.Create(doc.DocxPackage.Files()["[Content_Types].xml"].BaseStream());
        // Skips the XML declaration and any other leading nodes to reach the root element.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.LocalName != "Types")
            throw new XmlException("Invalid content types part.");
        reader.Read();
        while (reader.LocalName != "Types")
        {
            if (reader.LocalName == "Override" && reader.HasAttributes)
            {
                string partName = reader.GetAttribute("PartName");
                string contentType = reader.GetAttribute("ContentType");
                if (partName.StartsWith("/word/") && contentType.EndsWith(".main+xml"))
                {
                    LastText = partName;
                    hasMainPart = true;
                    if (contentType == "application/vnd.openxmlformats-officedocument.wordprocessingml.template.main+xml")
                    {
                        doc.DetectedFormatType = FileFormat.Dotx2010;
                        break;
                    }
                    if (contentType == "application/vnd.ms-word.template.macroEnabledTemplate.main+xml")
                    {
                        doc.DetectedFormatType = FileFormat.Dotm2010;
                        break;
                    }
                    if (contentType == "application/vnd.ms-word.document.macroEnabled.main+xml")
                    {
                        doc.DetectedFormatType = FileFormat.Docm2010;
                        break;
                    }
                }
            }
            reader.Read();
        }
        // Rewinds the shared content types stream so later readers of that part start at its
        // beginning.
        doc.DocxPackage.Files()["[Content_Types].xml"].BaseStream().Position = 0;
        if (!hasMainPart && doc.DocxPackage.FindEntry("word/document.xml") != null)
            hasMainPart = true;
        if (!hasMainPart)
            throw new XmlException("The main document part is missing.");
    }

    /// <summary>
    /// Uses an archive and processor supplied by the caller. Unlike BuildPackage, it neither sets
    /// doc.DocxPackage nor runs DetectFormat or BindGlossaryPart, and it still releases the archive
    /// entries at the end.
    /// </summary>
    internal void Initialize(ZipArchive archive, DirectoryNode processor, Document doc)
    {
        Package = archive;
        document = doc;
        LoadCustomXmlParts(processor);
        ReadPackageParts(processor);
        ProcessBookmarks(processor);
        Package.ReleaseEntries();
    }

    #endregion
}
