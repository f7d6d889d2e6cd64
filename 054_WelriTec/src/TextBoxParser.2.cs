/*
 * Loads a word-processing document into a Document, either from a zipped package or from a flat
 * XML file. OpenFile and OpenStream load the package into the sourceStream container, first
 * decrypting it through DecryptIfNeeded when the Document reports the stream as encrypted, then
 * copy its parts into a new OpcPackage. ReadFile and ReadFlatStream instead rebuild the parts from
 * "package" elements with ParseFlatXmlParts and set isFlatOpc. Every path ends in the same
 * sequence: custom XML parts, glossary, custom parts, then settings. LoadWithContainer runs that
 * sequence for a package the caller supplies, but without format detection or the glossary.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using WelriTec;

internal partial class TextBoxParser : IDisposable
{
    internal Document OpenFile(string fileName, Document doc)
    {
        // A null or empty name is rejected before any file is touched, with
        // ArgumentOutOfRangeException rather than ArgumentNullException.
        if (fileName == null || fileName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("filename");
        }
        FileStream fileStream = null;
        Document result;
        try
        {
            fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            result = OpenStream(fileStream, doc);
        }
        finally
        {
            // The finally block closes the file even when OpenStream throws, for example on a
            // wrong password. The Document that was passed in is still the one returned.
            if (fileStream != null)
            {
                fileStream.Dispose();
            }
        }
        return result;
    }

    internal Document OpenStream(Stream stream, Document doc)
    {
        sourceStream = new OpcPackage2();
        // The Document decides whether the raw stream is encrypted. Only that case goes through
        // DecryptIfNeeded, and the container then loads the decrypted stream.
        if (!doc.IsEncryptedStream(stream))
        {
            sourceStream.Load(stream, false);
        }
        else
        {
            Stream decryptedStream = DecryptIfNeeded(stream, doc);
            sourceStream.Load(decryptedStream, false);
        }
        // The document field must be set before LoadPackageParts runs, since the part readers it
        // calls run afterwards.
        document = doc;
        LoadPackageParts(doc);
        return doc;
    }

    internal Document ReadFile(string fileName, Document doc)
    {
        if (fileName == null || fileName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("filename");
        }
        FileStream fileStream = null;
        Document result;
        try
        {
            fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            result = ReadFlatStream(fileStream, doc);
        }
        finally
        {
            if (fileStream != null)
            {
                fileStream.Dispose();
            }
        }
        return result;
    }

    internal Document ReadFlatStream(Stream stream, Document doc)
    {
        // Must be set before DetectPackageFormat, so that DetectFormat reports WordXml and skips
        // the content-types check.
        isFlatOpc = true;
        OpcPackage docxPackage = ParseFlatXmlParts(stream);
        document = doc;
        DetectPackageFormat(docxPackage, doc);
        return doc;
    }

    internal OpcPackage ParseFlatXmlParts(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        OpcPackage package = new OpcPackage();
        List<DocumentPart> list = new List<DocumentPart>();
        // Rewinding needs a seekable stream, and any data already read from the stream is read
        // again.
        stream.Position = 0L;
        XmlReader xmlReader = XmlReader.Create(stream);
        xmlReader.Read();
        while (!xmlReader.EOF)
        {
            // Every node before or between "package" elements is stepped over. Only a node named
            // "package" is copied out and parsed as parts.
            if (xmlReader.LocalName != "package")
            {
                xmlReader.Read();
                SkipWhitespace(xmlReader);
                continue;
            }
            string text = string.Empty;
            string text2 = string.Empty;
            MemoryStream partStream = CopyNodeToStream(xmlReader);
            try
            {
                partStream.Position = 0L;
                XmlReader xmlReader2 = XmlReader.Create(partStream);
                xmlReader2.Read();
                while (!xmlReader2.EOF)
                {
                    switch (xmlReader2.LocalName)
                    {
                        // Name and content type are remembered from each "part" element and
                        // applied to the next xmlData or binaryData element. A data element with
                        // no preceding part gets empty strings.
                        case "part":
                            text = xmlReader2.GetAttribute("name", xmlReader2.NamespaceURI);
                            text2 = xmlReader2.GetAttribute("content-type", xmlReader2.NamespaceURI);
                            break;
                        case "xmlData":
                            {
                                // The inner XML is re-encoded as UTF-8 bytes, whatever encoding
                                // the flat file declared.
                                string text3 = xmlReader2.ReadInnerXml();
                                MemoryStream xmlStream = new MemoryStream(Encoding.UTF8.GetBytes(text3));
                                DocumentPart item = new DocumentPart(xmlStream);
                                item.SetName(text);
                                item.SetContentType(text2);
                                list.Add(item);
                                text3 = null;
                                break;
                            }
                        case "binaryData":
                            {
                                // Whitespace around the payload is trimmed first.
                                // Convert.FromBase64String throws FormatException on any other
                                // character that is not valid base64.
                                string value = xmlReader2.ReadInnerXml().Trim();
                                byte[] buffer = Convert.FromBase64String(value);
                                MemoryStream binaryStream = new MemoryStream(buffer);
                                DocumentPart item2 = new DocumentPart(binaryStream);
                                item2.SetName(text);
                                item2.SetContentType(text2);
                                list.Add(item2);
                                buffer = null;
                                value = null;
                                break;
                            }
                    }
                    xmlReader2.Read();
                    SkipWhitespace(xmlReader2);
                }
                xmlReader2.Close();
            }
            finally
            {
                if (partStream != null)
                {
                    partStream.Dispose();
                }
            }
            SkipWhitespace(xmlReader);
        }
        package.AddParts(list);
        list.Clear();
        list = null;
        return package;
    }

    private Stream DecryptIfNeeded(Stream stream, Document doc)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream result = new MemoryStream();
        bool flag = false;
        // The compound stream is disposed in the finally block whether decryption succeeds, fails
        // on a password, or finds an unknown kind.
        IStreamWrapper wrapper = doc.OpenCompoundStream(stream);
        try
        {
            IReader reader = wrapper.GetEncryptionInfoReader();
            ByteReader.EncryptionKind kind = new ByteReader().ReadEncryptionKind(reader);
            // Only the Standard and Agile kinds set flag. Any other kind falls through, and the
            // method then throws ApplicationException after the wrapper has been disposed.
            switch (kind)
            {
                case ByteReader.EncryptionKind.Standard:
                    flag = true;
                    StandardDecryptor standardDecryptor = new StandardDecryptor();
                    standardDecryptor.ReadInfo(reader);
                    // The password is checked against the encryption info before any decryption
                    // starts. A mismatch raises PasswordErrorException instead of returning
                    // unreadable data.
                    if (!standardDecryptor.VerifyPassword(doc.OpenPassword))
                    {
                        throw new PasswordErrorException("This password encrypted document need the correct open password to load.");
                    }
                    // The decryptor's output replaces the empty MemoryStream created above.
                    result = standardDecryptor.Decrypt();
                    break;
                case ByteReader.EncryptionKind.Agile:
                    flag = true;
                    AgileDecryptor agileDecryptor = new AgileDecryptor();
                    agileDecryptor.ReadInfo(reader);
                    if (!agileDecryptor.VerifyPassword(doc.OpenPassword))
                    {
                        throw new PasswordErrorException("This password encrypted document need the correct open password to load.");
                    }
                    result = agileDecryptor.Decrypt();
                    break;
            }
        }
        finally
        {
            if (wrapper != null)
            {
                wrapper.Dispose();
            }
        }
        if (!flag)
        {
            throw new ApplicationException("This doc file can not support load.");
        }
        return result;
    }

    private void LoadPackageParts(Document doc)
    {
        // DocxPackage has to be assigned before DetectFormat, which reads the content-types part
        // from doc.DocxPackage.
        OpcPackage package = new OpcPackage();
        package.AddParts(sourceStream);
        doc.DocxPackage = package;
        DetectFormat(doc);
        ReadCustomXmlParts(package);
        ReadGlossaryDocument(package);
        ReadCustomParts(package);
        ReadSettings(package);
        // The container is closed only after every reader has run, so it can't be reused once this
        // method returns.
        sourceStream.Close();
    }

    /// <summary>
    /// Runs the same sequence as LoadPackageParts for a package built from flat XML. No container
    /// is involved, so nothing is closed here.
    /// </summary>
    private void DetectPackageFormat(OpcPackage package, Document doc)
    {
        doc.DocxPackage = package;
        DetectFormat(doc);
        ReadCustomXmlParts(package);
        ReadGlossaryDocument(package);
        ReadCustomParts(package);
        ReadSettings(package);
    }

    private void DetectFormat(Document doc)
    {
        // Flat files are classed as WordXml without looking at any part.
        if (isFlatOpc)
        {
            doc.DetectedFormatType = FileFormat.WordXml;
            return;
        }
        bool flag = false;
        // Docx is the default result. The scan below only overrides it when an exact content type
        // is found.
        doc.DetectedFormatType = FileFormat.Docx;
        XmlReader xmlReader = XmlReader.Create(doc.DocxPackage.GetParts()["[Content_Types].xml"].GetStream());
        // Skips the XML declaration and other non-element nodes up to the root element.
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        if (xmlReader.LocalName != "package")
        {
            throw new XmlException("This doc file can not support load.");
        }
        xmlReader.Read();
        // The scan goes node by node until it reaches an element named "word". A match on one of
        // the three content types ends it early.
        while (xmlReader.LocalName != "word")
        {
            if (xmlReader.LocalName == "defaultContentType" && xmlReader.HasAttributes)
            {
                string text = xmlReader.GetAttribute("Extension");
                string text2 = xmlReader.GetAttribute("ContentType");
                if (text.StartsWith("text/xml") && text2.EndsWith("application/xml"))
                {
                    lastFontName = text;
                    flag = true;
                    if (text2 == "application/vnd.openxmlformats-officedocument.wordprocessingml.template.main+xml")
                    {
                        doc.DetectedFormatType = FileFormat.Dotx2010;
                        break;
                    }
                    if (text2 == "application/vnd.ms-word.template.macroEnabledTemplate.main+xml")
                    {
                        doc.DetectedFormatType = FileFormat.Dotm2010;
                        break;
                    }
                    if (text2 == "application/vnd.ms-word.document.macroEnabled.main+xml")
                    {
                        doc.DetectedFormatType = FileFormat.Docm2010;
                        break;
                    }
                }
            }
            xmlReader.Read();
        }
        // Rewinds the shared content-types stream so that later readers of the part start from its
        // beginning.
        doc.DocxPackage.GetParts()["[Content_Types].xml"].GetStream().Position = 0L;
        // A package with no recognised defaultContentType entry is still accepted when it contains
        // /word/document.xml, keeping the Docx default.
        if (!flag && doc.DocxPackage.FindPart("/word/document.xml") != null)
        {
            flag = true;
        }
        if (!flag)
        {
            throw new XmlException("This doc file can not support load.");
        }
    }

    /// <summary>
    /// Unlike the other paths, this one uses a package the caller has already built. It neither
    /// detects the format nor reads a glossary, and it closes the supplied container when done.
    /// </summary>
    internal void LoadWithContainer(OpcPackage2 container, OpcPackage package, Document doc)
    {
        sourceStream = container;
        document = doc;
        ReadCustomXmlParts(package);
        ReadCustomParts(package);
        ReadSettings(package);
        sourceStream.Close();
    }
}
