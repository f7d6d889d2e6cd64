/*
 * Serializes a Document into a zipped package held in `archive`, then writes that package to a
 * file or stream, or writes it as one flat XML document. WritePackageParts must run before either
 * output. It stores the document in `document` and calls the part writers in a fixed order, ending
 * with Save and WritePackage. Encrypted documents are buffered, encrypted into a separate storage
 * and saved from there. Dispose closes the archive and empties the many lookup collections filled
 * while writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;

internal partial class DocxSerializer : IDisposable
{
    /// <summary>
    /// Every release step checks for null and then nulls the field, so a second call to Dispose
    /// finds nothing to do.
    /// </summary>
    public void Dispose()
    {
        if (archive != null)
        {
            // The archive is closed before it is disposed, and the field is nulled so later null
            // checks skip it.
            archive.Close();
            archive.Dispose();
            archive = null;
        }
        if (levelMap != null)
        {
            levelMap.Clear();
            levelMap = null;
        }
        if (listIdMap != null)
        {
            listIdMap.Clear();
            listIdMap = null;
        }
        if (endnoteIds != null)
        {
            endnoteIds.Clear();
            endnoteIds = null;
        }
        if (footnoteIds != null)
        {
            footnoteIds.Clear();
            footnoteIds = null;
        }
        if (hyperlinkIds != null)
        {
            hyperlinkIds.Clear();
            hyperlinkIds = null;
        }
        if (relationshipIds != null)
        {
            relationshipIds.Clear();
            relationshipIds = null;
        }
        if (partNames != null)
        {
            partNames.Clear();
            partNames = null;
        }
        if (contentTypes != null)
        {
            contentTypes.Clear();
            contentTypes = null;
        }
        if (imageRecords != null)
        {
            imageRecords.Clear();
            imageRecords = null;
        }
        if (bookmarkIds != null)
        {
            bookmarkIds.Clear();
            bookmarkIds = null;
        }
        if (pendingIds != null)
        {
            pendingIds.Clear();
            pendingIds = null;
        }
        if (cellGroupIds != null)
        {
            cellGroupIds.Clear();
            cellGroupIds = null;
        }
        if (headerFooterImages != null)
        {
            headerFooterImages.Clear();
            headerFooterImages = null;
        }
        if (fontNames != null)
        {
            fontNames.Clear();
            fontNames = null;
        }
        if (fieldStack != null)
        {
            fieldStack.Clear();
            fieldStack = null;
        }
        if (styleNames != null)
        {
            styleNames.Clear();
            styleNames = null;
        }
        if (listStyleIds != null)
        {
            listStyleIds.Clear();
            listStyleIds = null;
        }
        if (abstractListIds != null)
        {
            abstractListIds.Clear();
            abstractListIds = null;
        }
        if (sectionIds != null)
        {
            sectionIds.Clear();
            sectionIds = null;
        }
        if (shapeIds != null)
        {
            shapeIds.Clear();
            shapeIds = null;
        }
        if (commentIds != null)
        {
            commentIds.Clear();
            commentIds = null;
        }
        if (commentRanges != null)
        {
            commentRanges.Clear();
            commentRanges = null;
        }
        if (footnotes != null)
        {
            footnotes.Clear();
            footnotes = null;
        }
        if (endnotes != null)
        {
            endnotes.Clear();
            endnotes = null;
        }
        if (oleObjects != null)
        {
            oleObjects.Clear();
            oleObjects = null;
        }
        if (embeddedFontIds != null)
        {
            embeddedFontIds.Clear();
            embeddedFontIds = null;
        }
        if (customXmlIds != null)
        {
            customXmlIds.Clear();
            customXmlIds = null;
        }
        if (fieldValues != null)
        {
            fieldValues.Clear();
            fieldValues = null;
        }
        if (headerIds != null)
        {
            headerIds.Clear();
            headerIds = null;
        }
        if (footerIds != null)
        {
            footerIds.Clear();
            footerIds = null;
        }
        if (watermarkIds != null)
        {
            watermarkIds.Clear();
            watermarkIds = null;
        }
        if (fieldValues2 != null)
        {
            fieldValues2.Clear();
            fieldValues2 = null;
        }
        if (mergeFieldNames != null)
        {
            mergeFieldNames.Clear();
            mergeFieldNames = null;
        }
        if (revisionIds != null)
        {
            revisionIds.Clear();
            revisionIds = null;
        }
        if (drawingIds != null)
        {
            drawingIds.Clear();
            drawingIds = null;
        }
        if (bookmarkNames != null)
        {
            bookmarkNames = null;
        }
        if (cachedParts != null)
        {
            cachedParts.Clear();
            cachedParts = null;
        }
    }

    /// <summary>
    /// FileMode.Create overwrites an existing file or makes a new one. The using block disposes the
    /// stream even if SaveToStream throws.
    /// </summary>
    internal void SaveToFile(string fileName, Document doc)
    {
        using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
        {
            SaveToStream(fileStream, doc);
            fileStream.Close();
        }
    }

    /// <summary>
    /// Parts are written into `archive` first. An unencrypted package goes straight to the caller's
    /// stream, and an encrypted one takes the buffered path below.
    /// </summary>
    internal void SaveToStream(Stream stream, Document doc)
    {
        WritePackageParts(doc);
        if (!doc.IsEncrypted)
        {
            archive.Save(stream, false);
            return;
        }
        // The whole package is saved into memory because the encryptor needs it as input rather
        // than the caller's stream.
        MemoryStream packageStream = new MemoryStream();
        archive.Save(packageStream, false);
        using (var storage = doc.CreateEncryptedStorage())
        {
            PackageEncryptor encryptor = new PackageEncryptor();
            // Saving leaves the memory stream positioned at its end, so without this rewind the
            // encryptor would read no bytes.
            packageStream.Position = 0L;
            string password = doc.EncryptionPassword;
            encryptor.Encrypt(packageStream, password, storage.GetPackageStream());
            // The encrypted storage, not the plain package, is what reaches the caller's stream.
            // The using block disposes the storage afterwards.
            storage.Save(stream);
        }
    }

    /// <summary>
    /// Sets `document` first because the part writers read the document from that field. The
    /// required parts are written first, then the optional ones that depend on flags or non-empty
    /// collections. Save and WritePackage come last.
    /// </summary>
    private void WritePackageParts(Document doc)
    {
        document = doc;
        WriteBackgroundPart();
        SaveStylesXml();
        WriteNumbering();
        WriteSettings();
        WriteProperties();
        WriteWebSettings();
        WriteFontTable();
        WriteThemePart();
        if (document.CustomDocumentProperties != null && document.CustomDocumentProperties.Count > 0)
        {
            WriteCustomPropertiesPart();
        }
        // Macro parts are written only when the document both contains macros and has them
        // enabled. The same pair of flags guards WriteRootPart after Save.
        if (document.IsContainMacro && document.IsMacroEnabled)
        {
            WriteVbaProjectPart();
            WriteDocumentXml();
        }
        CopyPackagePart();
        if (GetCoreItems().Count > 0)
        {
            ExportCoreProperties();
        }
        WriteHeaderFooters();
        // The comments part is exported first. A further part is written only if the comments have
        // relations or images.
        if (hasComments)
        {
            Export();
            if (GetCommentRelations().Count > 0 || GetCommentImages().Count > 0)
            {
                WriteCustomPart();
            }
        }
        if (HasFootnotePart())
        {
            // `true` selects the footnote variant of the notes part, matching the HasFootnotePart
            // check. The endnote branch below passes `false`.
            WriteNotesPart(true);
            if (GetFootnoteRelations().Count > 0 || GetFootnoteImages().Count > 0)
            {
                WriteCorePart();
            }
        }
        if (HasEndnotePart())
        {
            WriteNotesPart(false);
            if (GetEndnoteRelations().Count > 0 || GetEndnoteImages().Count > 0)
            {
                WriteExtendedPart();
            }
        }
        // Custom UI and custom XML containers are written as whole folder trees when present.
        if (hasDocumentProperties)
        {
            WriteTitleBookmark(document.DocxPackage);
        }
        ExportCustomXml();
        if (GetPageItems().Count > 0)
        {
            WritePageBookmark(document.DocxPackage);
        }
        if (GetFooterItems().Count > 0)
        {
            WriteFooterBookmark(document.DocxPackage);
        }
        if (document.CustomUIPartContainer != null)
        {
            WriteRootFolder(document.CustomUIPartContainer);
        }
        if (document.CustomXMLContainer != null)
        {
            WriteRootFolder(document.CustomXMLContainer);
        }
        // Save runs after every part has been added, and WritePackage finishes the package.
        Save();
        if (document.IsContainMacro && document.IsMacroEnabled)
        {
            WriteRootPart();
        }
        WritePackage();
    }

    /// <summary>
    /// Works like SaveToFile, but produces the flat XML form instead of a zipped package.
    /// </summary>
    internal void SaveXmlToFile(string fileName, Document doc)
    {
        using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
        {
            WriteXmlContent(fileStream, doc);
            fileStream.Close();
        }
    }

    /// <summary>
    /// `isFlatXml` is set before the package is built so the part writers can act on it. The
    /// finished archive is then read back as a list of entries, and each entry is written as an XML
    /// element under one root element.
    /// </summary>
    internal void WriteXmlContent(Stream stream, Document doc)
    {
        int key = 13;
        isFlatXml = true;
        WritePackageParts(doc);
        List<BookmarkEntry> entries = new List<BookmarkEntry>();
        // When there is no archive the list stays empty, and the output holds only the two
        // processing instructions and an empty root element.
        if (archive != null)
        {
            ItemCollector collector = new ItemCollector();
            collector.Collect(archive);
            entries.AddRange(collector.GetEntries());
            collector = null;
        }
        XmlWriterSettings settings = new XmlWriterSettings();
        XmlWriter writer = XmlWriter.Create(stream, settings);
        writer.WriteProcessingInstruction(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.WriteProcessingInstruction(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        // Each entry becomes an element with two attributes, its name and its content type. The
        // body of that element depends on the end of the entry's name.
        foreach (BookmarkEntry entry in entries)
        {
            writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), entry.GetName());
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), entry.GetContentType());
            // Entries whose names end in either suffix are copied in as XML nodes. `false` means
            // default attributes are not added. All other entries are stored as base64 text.
            if (entry.GetName().EndsWith(BookmarkStart.b("", key)) || entry.GetName().EndsWith(BookmarkStart.b("", key)))
            {
                writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                XmlReader reader = CreateReader(entry.GetStream());
                writer.WriteNode(reader, false);
                reader.Close();
                reader = null;
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                string encoded = EncodeStreamBase64(entry.GetStream());
                writer.WriteString(encoded);
                encoded = null;
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            // Each entry is disposed right after it is written, so at most one entry's stream
            // stays open during the loop.
            entry.Dispose();
        }
        writer.WriteEndElement();
        // The writer is flushed so its buffered output reaches the stream. It is not closed here,
        // and the caller keeps control of the stream.
        writer.Flush();
        entries.Clear();
        entries = null;
    }

    /// <summary>
    /// Rewinds the stream, reads its full length into one buffer and base64-encodes it. Then it
    /// rewinds again so the stream can be read once more. For example, 3 bytes give 4 characters,
    /// and 4 bytes give 8 characters, with two of them padding.
    /// </summary>
    private string EncodeStreamBase64(Stream stream)
    {
        stream.Position = 0L;
        byte[] buffer = new byte[stream.Length];
        stream.Read(buffer, 0, (int)stream.Length);
        string result = Convert.ToBase64String(buffer);
        buffer = null;
        stream.Position = 0L;
        return result;
    }

    /// <summary>
    /// Adds a folder's contents to the archive. Parts go in first under their keys unchanged, then
    /// the subfolders through WriteTree, then the files with the folder path added to their names.
    /// </summary>
    private void WriteFilesToPackage(ContentFolder folder)
    {
        // The keys are copied to an array so each stream can be looked up by index and key.
        string[] partKeys = new string[folder.GetParts().Count];
        folder.GetParts().Keys.CopyTo(partKeys, 0);
        for (int i = 0; i < partKeys.Length; i++)
        {
            string name = partKeys[i];
            archive.AddFile(name, folder.GetParts()[partKeys[i]].GetStream(), false, FileAttributes.Archive);
        }
        string path = folder.GetPath();
        WriteTree(path, folder.GetSubfolders());
        string[] fileKeys = new string[folder.GetFiles().Count];
        folder.GetFiles().Keys.CopyTo(fileKeys, 0);
        for (int i = 0; i < fileKeys.Length; i++)
        {
            // The name is the folder path joined directly to the key, with no separator added. If
            // GetPath returns "customXml/" and the key is "item1.xml", the entry is named
            // "customXml/item1.xml".
            string name = path + fileKeys[i];
            archive.AddFile(name, folder.GetFiles()[fileKeys[i]].GetStream(), false, FileAttributes.Archive);
        }
    }
}
