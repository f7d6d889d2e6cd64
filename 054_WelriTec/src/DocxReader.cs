/*
 * Loads a word-processing package into a Document, either from a zip-based package stream that may
 * be encrypted or from a flat XML file whose parts are embedded as elements. Both paths attach a
 * DirectoryTree to document.DocxPackage and then run the same steps in order: DetectFormat,
 * LoadCustomXmlParts, ReadGlossary, ReadCustomParts and ProcessBookmarks. The reader keeps the
 * package in the source field and the target in the document field, both set before those steps
 * run. On the package paths, source is closed once processing ends. Initialize runs a shorter
 * sequence on a package and tree supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;


internal partial class DocxReader : System.IDisposable
{
    /// <summary>
    /// A null or empty fileName throws ArgumentOutOfRangeException before the file is touched. The
    /// file is opened read-only, and the finally block disposes it even when LoadDocument throws.
    /// </summary>
    internal WelriTec.Document OpenFile(string fileName, WelriTec.Document document)
    {
        System.IO.FileStream stream = default;
        WelriTec.Document result;
        if (fileName == null || fileName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("9c539111-a", 5));
        }
        stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        try
        {
            result = LoadDocument(stream, document);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }

        return result;
    }

    /// <summary>
    /// A new OpcPackage replaces source on each call. An encrypted stream is decrypted first, and
    /// the decrypted stream is loaded in place of the original.
    /// </summary>
    internal WelriTec.Document LoadDocument(System.IO.Stream stream, WelriTec.Document document)
    {
        source = new OpcPackage();
        if (!document.IsEncryptedStream(stream))
        {
            source.Load(stream, false);
        }
        else
        {
            Stream decrypted = DecryptStream(stream, document);
            source.Load(decrypted, false);
        }

        // This is assigned before BuildPackage, so the field already holds the target document
        // while the package steps run.
        this.document = document;
        BuildPackage(document);
        return document;
    }

    /// <summary>
    /// This is the flat XML counterpart of OpenFile, with the same argument check and the same
    /// disposal of the file stream.
    /// </summary>
    internal WelriTec.Document OpenFlatXmlFile(string fileName, WelriTec.Document document)
    {
        System.IO.FileStream stream = default;
        WelriTec.Document result;
        if (fileName == null || fileName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("9c539111-a", 7));
        }
        stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        try
        {
            result = LoadFlatXmlDocument(stream, document);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }

        return result;
    }

    internal WelriTec.Document LoadFlatXmlDocument(System.IO.Stream stream, WelriTec.Document document)
    {
        // The flag is set before parsing and nothing here resets it, so it stays true for later
        // use of this reader.
        isFlatXml = true;
        DirectoryTree tree = ParseFlatXmlPackage(stream);
        this.document = document;
        ApplyPackage(tree, document);
        return document;
    }

    /// <summary>
    /// The stream is scanned element by element. Each matching element is copied into its own
    /// MemoryStream and read with a separate XmlReader, which turns its content into a PackagePart.
    /// All collected parts are registered with a new DirectoryTree at the end.
    /// </summary>
    internal DirectoryTree ParseFlatXmlPackage(System.IO.Stream stream)
    {
        DirectoryTree tree = default;
        List<PackagePart> parts = default;
        XmlReader reader = default;
        string name = default;
        string contentType = default;
        MemoryStream partStream = default;
        if (stream == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("9c539111-a", 14));
        }

        tree = new DirectoryTree();
        parts = new List<PackagePart>();
        // Setting Position needs a seekable stream, and a non-seekable one throws here.
        stream.Position = 0;
        reader = XmlReader.Create(stream);
        reader.Read();
        while (true)
        {
            if (reader.EOF)
            {
                break;
            }

            // Nodes that don't match are stepped over with Read. In both cases SkipToElement then
            // moves the reader to the next element before the EOF check.
            if (reader.LocalName == BookmarkStart.b("9c539111-a", 14))
            {
                // These are reset for each part, so values from the previous part don't carry over
                // when this one has no element carrying them.
                name = string.Empty;
                contentType = string.Empty;
                partStream = CopyNodeToStream(reader);
                try
                {
                    string localName = default;
                    XmlReader partReader = default;
                    partStream.Position = 0;
                    partReader = XmlReader.Create(partStream);
                    partReader.Read();
                    while (true)
                    {
                        if (partReader.EOF)
                        {
                            break;
                        }

                        if ((localName = partReader.LocalName) != null)
                        {
                            if (localName == BookmarkStart.b("9c539111-a", 14))
                            {
                                // The attributes are looked up in the element's own namespace, and
                                // a missing attribute yields null.
                                name = partReader.GetAttribute(BookmarkStart.b("9c539111-a", 14), partReader.NamespaceURI);
                                contentType = partReader.GetAttribute(BookmarkStart.b("9c539111-a", 14), partReader.NamespaceURI);
                            }
                            else
                            {
                                if (localName == BookmarkStart.b("9c539111-a", 14))
                                {
                                    // The inner XML is re-encoded as UTF-8 bytes. The part takes
                                    // the name and content type read earlier, so the attribute
                                    // element must come before the content in document order.
                                    string xml = partReader.ReadInnerXml();
                                    System.IO.MemoryStream xmlStream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml));
                                    PackagePart xmlPart = new PackagePart(xmlStream);
                                    xmlPart.SetName(name);
                                    xmlPart.SetContentType(contentType);
                                    parts.Add(xmlPart);
                                    xml = null;
                                }
                                else
                                {
                                    if (localName == BookmarkStart.b("9c539111-a", 14))
                                    {
                                        // Trim strips the whitespace around the text before
                                        // decoding. Convert.FromBase64String throws
                                        // FormatException on invalid input. For example, "AQID"
                                        // decodes to the bytes 1, 2, 3.
                                        string base64 = partReader.ReadInnerXml().Trim();
                                        byte[] data = Convert.FromBase64String(base64);
                                        System.IO.MemoryStream dataStream = new System.IO.MemoryStream(data);
                                        PackagePart dataPart = new PackagePart(dataStream);
                                        dataPart.SetName(name);
                                        dataPart.SetContentType(contentType);
                                        parts.Add(dataPart);
                                        data = null;
                                        base64 = null;
                                    }
                                }
                            }
                        }

                        partReader.Read();
                        SkipToElement(partReader);
                    }

                    partReader.Close();
                }
                finally
                {
                    // The per-part copy is disposed even when parsing or decoding that part
                    // throws.
                    if (partStream != null)
                    {
                        partStream.Dispose();
                    }
                }
            }
            else
            {
                reader.Read();
            }

            SkipToElement(reader);
        }

        // The list is cleared after registration and is not used again.
        tree.RegisterPages(parts);
        parts.Clear();
        parts = null;
        return tree;
    }

    /// <summary>
    /// The compound file is opened, and its storage selects a Standard or Agile decryptor. That
    /// decryptor checks document.Password before producing the decrypted stream. A failed password
    /// check throws PasswordErrorException. The MemoryStream assigned first is returned only if
    /// neither branch replaces it.
    /// </summary>
    Stream DecryptStream(Stream stream, WelriTec.Document document)
    {
        Stream result = default;
        bool recognized = default;
        StreamCodec.EncrytionType encryptionType, selectedType;
        if (stream == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("9c539111-a", 13));
        }

        result = new MemoryStream();
        recognized = false;
        CompoundFileReader2 compoundFile = document.OpenCompoundFile(stream);
        try
        {
            CompoundStorage storage = compoundFile.GetStorage();
            StreamCodec codec = new StreamCodec();
            encryptionType = codec.GetEncryptionType(storage);
            selectedType = encryptionType;
            // The switch has no default case, so any other encryption type leaves recognized
            // false.
            switch (selectedType)
            {
                case StreamCodec.EncrytionType.Standard:
                    recognized = true;
                    StandardDecryptor standard = new StandardDecryptor();
                    standard.Load(storage);
                    if (standard.CheckPassword(document.Password) == true)
                    {
                        result = standard.Decrypt();
                    }
                    else
                    {
                        throw new PasswordErrorException(BookmarkStart.b("9c539111-a", 13));
                    }

                    break;
                case StreamCodec.EncrytionType.Agile:
                    recognized = true;
                    AgileDecryptor agile = new AgileDecryptor();
                    agile.Load(storage);
                    if (agile.CheckPassword(document.Password) == true)
                    {
                        result = agile.Decrypt();
                    }
                    else
                    {
                        throw new PasswordErrorException(BookmarkStart.b("9c539111-a", 13));
                    }

                    break;
            }
        }
        finally
        {
            if (compoundFile != null)
            {
                compoundFile.Dispose();
            }
        }

        // This check comes after the finally block, so the compound file is already disposed when
        // an unsupported type throws.
        if (recognized == false)
        {
            throw new ApplicationException(BookmarkStart.b("9c539111-a", 13));
        }

        return result;
    }

    /// <summary>
    /// Items from source are indexed into a new tree. DocxPackage is set before the steps run, and
    /// source is closed only after every step has finished.
    /// </summary>
    void BuildPackage(WelriTec.Document document)
    {
        DirectoryTree tree = new DirectoryTree();
        tree.IndexItems(source);
        document.DocxPackage = tree;
        DetectFormat(document);
        LoadCustomXmlParts(tree);
        ReadGlossary(tree);
        ReadCustomParts(tree);
        ProcessBookmarks(tree);
        source.Close();
    }

    /// <summary>
    /// This runs the same sequence as BuildPackage without closing anything, because the flat XML
    /// path shown here never assigns source.
    /// </summary>
    void ApplyPackage(DirectoryTree tree, WelriTec.Document document)
    {
        document.DocxPackage = tree;
        DetectFormat(document);
        LoadCustomXmlParts(tree);
        ReadGlossary(tree);
        ReadCustomParts(tree);
        ProcessBookmarks(tree);
    }

    /// <summary>
    /// This skips DetectFormat and ReadGlossary and leaves DocxPackage unchanged. The package
    /// passed in is kept in source and closed before the method returns.
    /// </summary>
    internal void Initialize(OpcPackage package, DirectoryTree tree, WelriTec.Document document)
    {
        source = package;
        this.document = document;
        LoadCustomXmlParts(tree);
        ReadCustomParts(tree);
        ProcessBookmarks(tree);
        source.Close();
    }
}
