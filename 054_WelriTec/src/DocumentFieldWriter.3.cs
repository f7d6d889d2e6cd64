/*
 * Writes a document's parts out of the writer: WriteDocument serializes the parts of the archive
 * into one XML stream, while the private helpers copy part containers into the archive and build
 * the font table part. WriteRootFolder and WriteFolder walk a PartContainer tree, writing the
 * stream-backed parts reached through ahat and ahar at composed paths and following ahas into
 * nested containers. WriteFontTable calls EmbedFonts first, so fonts that EmbedFonts adds to the
 * document's font list are included in the table. These methods share the archive, document,
 * writer and namespaceMap fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;

internal partial class DocumentFieldWriter : IDisposable
{
	#region Methods

	#region Internals

    /// <summary>
    /// Marks the writer busy and calls WriteDocumentParts, then emits one root element holding a
    /// child element per archive part, each carrying the values of fbt and fbn as attributes. The
    /// writer is flushed but not closed, so the caller keeps control of the stream.
    /// </summary>
    internal void WriteDocument(Stream stream, Document doc)
    {
        int num = 13;
        isWriting = true;
        doc.DocxNameSpace.xjk(false);
        WriteDocumentParts(doc);
        List<DocumentPart> vml_imgs = new List<DocumentPart>();
        if (archive != null)
        {
            OpcPackage vml = new OpcPackage();
            // The package is loaded from archive only after WriteDocumentParts(doc) has run, and
            // it is skipped when there is no archive, which leaves the root element empty.
            vml.ahay(archive);
            vml_imgs.AddRange(vml.ahaz());
            vml = null;
        }

        XmlWriterSettings settings = new XmlWriterSettings();
        XmlWriter xmlWriter = XmlWriter.Create(stream, settings);
        xmlWriter.WriteProcessingInstruction(BookmarkStart.b("", num), BookmarkStart.b("", num));
        xmlWriter.WriteProcessingInstruction(BookmarkStart.b("", num), BookmarkStart.b("", num));
        xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
        foreach (DocumentPart part in vml_imgs)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num), part.fbt());
            xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num), part.fbn());
            // The part's fbt value decides the encoding: a match on either suffix copies the
            // content as nested XML nodes, and anything else is embedded as base64 text.
            if (part.fbt().EndsWith(BookmarkStart.b("", num)) || part.fbt().EndsWith(BookmarkStart.b("", num)))
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
                XmlReader reader = OpenXmlReader(part.fbr());
                // WriteNode consumes the node it writes and moves the reader on, so this loop
                // copies each top-level node in turn until EOF.
                while (!reader.EOF)
                {
                    xmlWriter.WriteNode(reader, false);
                }
                reader.Close();
                reader = null;
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
                string base64 = EncodeBase64(part.fbr());
                xmlWriter.WriteString(base64);
                base64 = null;
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            // Each part is disposed as soon as its element is closed, so the list holds disposed
            // parts from here on.
            part.Dispose();
        }
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        vml_imgs.Clear();
        vml_imgs = null;
    }

    #endregion

	#region Privates

    /// <summary>
    /// Rewinds the stream, reads its full length into one buffer and converts it. The position is
    /// set back to 0 afterwards so that later readers start from the beginning. The stream must
    /// support seeking and Length.
    /// </summary>
    private string EncodeBase64(Stream stream)
    {
        stream.Position = 0;
        byte[] b = new byte[stream.Length];
        stream.Read(b, 0, (int) stream.Length);
        string base64 = Convert.ToBase64String(b);
        b = null;
        stream.Position = 0;
        return base64;
    }

    /// <summary>
    /// Writes a root container. The ahat entries are written under their bare keys. The ahar
    /// entries are prefixed with the container path from ahau. The child containers in ahas are
    /// handed to WriteFolder with that same path.
    /// </summary>
    private void WriteRootFolder(PartContainer container)
    {
        int num = 12;
        string docxSavePath = container.ahau();
        string[] imgKeys = new string[container.ahat().Count];
        container.ahat().Keys.CopyTo(imgKeys, 0);
        for (int i2 = 0; i2 < imgKeys.Length; i2++)
        {
            docxSavePath = imgKeys[i2];
            archive.tjb(docxSavePath, container.ahat()[imgKeys[i2]].fbr(), false, FileAttributes.Archive);
        }

        docxSavePath = container.ahau();
        // Only when ahau returns this particular value is a prefix prepended. Any other path is
        // used unchanged, and no separator is ever inserted between path and key.
        if (docxSavePath == BookmarkStart.b("", num))
        {
            docxSavePath = BookmarkStart.b("", num) + docxSavePath;
        }
        WriteFolder(docxSavePath, container.ahas());

        string[] imgKeys2 = new string[container.ahar().Count];
        container.ahar().Keys.CopyTo(imgKeys2, 0);
        for (int i = 0; i < imgKeys2.Length; i++)
        {
            string str = docxSavePath + imgKeys2[i];
            archive.tjb(str, container.ahar()[imgKeys2[i]].fbr(), false, FileAttributes.Archive);
        }
    }

    /// <summary>
    /// Makes three passes over one snapshot of the child keys. The first writes each child's ahat
    /// parts and the second each child's ahar parts. The third recurses for each grandchild. Paths
    /// are plain concatenations: with basePath "x/", child key "a/" and part key "i.png", the part
    /// lands at "x/a/i.png".
    /// </summary>
    private void WriteFolder(string basePath, Dictionary<string, PartContainer> folders)
    {
        string aStrFilePath = basePath;
        string[] chartKeys = new string[folders.Count];
        folders.Keys.CopyTo(chartKeys, 0);

        for (int i3 = 0; i3 < chartKeys.Length; i3++)
        {
            aStrFilePath = basePath + chartKeys[i3];
            string[] imgKeys = new string[folders[chartKeys[i3]].ahat().Count];
            folders[chartKeys[i3]].ahat().Keys.CopyTo(imgKeys, 0);
            for (int i2 = 0; i2 < imgKeys.Length; i2++)
            {
                string aStrFilePath2 = aStrFilePath + imgKeys[i2];
                archive.tjb(aStrFilePath2, folders[chartKeys[i3]].ahat()[imgKeys[i2]].fbr(), false, FileAttributes.Archive);
            }
        }

        for (int j = 0; j < chartKeys.Length; j++)
        {
            aStrFilePath = basePath + chartKeys[j];
            string[] imgKeys2 = new string[folders[chartKeys[j]].ahar().Count];
            folders[chartKeys[j]].ahar().Keys.CopyTo(imgKeys2, 0);
            for (int i = 0; i < imgKeys2.Length; i++)
            {
                string aStrFilePath2 = aStrFilePath + imgKeys2[i];
                archive.tjb(aStrFilePath2, folders[chartKeys[j]].ahar()[imgKeys2[i]].fbr(), false, FileAttributes.Archive);
            }
        }

        for (int k = 0; k < chartKeys.Length; k++)
        {
            aStrFilePath = basePath + chartKeys[k];
            string[] imgKeys3 = new string[folders[chartKeys[k]].ahas().Count];
            folders[chartKeys[k]].ahas().Keys.CopyTo(imgKeys3, 0);
            for (int m = 0; m < imgKeys3.Length; m++)
            {
                string aStrFilePath3 = aStrFilePath + imgKeys3[m];
                // The recursive call receives basePath plus child key plus grandchild key,
                // together with the grandchild's own ahas dictionary.
                WriteFolder(aStrFilePath3, folders[chartKeys[k]].ahas()[imgKeys3[m]].ahas());
            }
        }
    }

    /// <summary>
    /// Builds the font table part in a fresh MemoryStream. It returns before touching the archive
    /// when there is no fontNames list and the document's font list reports a count of zero.
    /// </summary>
    private void WriteFontTable()
    {
        int num = 5;
        EmbedFonts();
        if (fontNames == null && document.FontInfoList.adtk() == 0)
        {
            return;
        }

        kmm(true);
        ResetIdCounter();
        // namespaceMap is replaced here and used for every prefix lookup below, so it must be set
        // before the root element is started.
        namespaceMap = document.DocxNameSpace.xjj()[BookmarkStart.b("", num)];
        MemoryStream ms = new MemoryStream();
        writer = CreateXmlWriter(ms);
        writer.StartFullElement(BookmarkStart.b("", num), BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
        writer.WriteFullAttribute(BookmarkStart.b("", num), BookmarkStart.b("", num), null, namespaceMap[BookmarkStart.b("", num)]);
        writer.WriteFullAttribute(BookmarkStart.b("", num), BookmarkStart.b("", num), null, namespaceMap[BookmarkStart.b("", num)]);
        writer.WriteFullAttribute(BookmarkStart.b("", num), BookmarkStart.b("", num), null, namespaceMap[BookmarkStart.b("", num)]);
        writer.WriteFullAttribute(BookmarkStart.b("", num), BookmarkStart.b("", num), null, namespaceMap[BookmarkStart.b("", num)]);
        writer.WriteFullAttribute(BookmarkStart.b("", num), BookmarkStart.b("", num), null, BookmarkStart.b("", num));

        List<string> fontKeyList = new List<string>();
        // Names from fontNames are written first, in their own order. Known fonts get their full
        // properties and are recorded in fontKeyList. Unknown names get a minimal element with the
        // name attribute and a single child element carrying a fixed value.
        if (fontNames != null)
        {
            foreach (string fontName in fontNames)
            {
                if (document.FontInfoList.adtk(fontName))
                {
                    fontKeyList.Add(fontName);
                    FontInfo tmpFont = document.FontInfoList.adtl(fontName);
                    WriteProperties(tmpFont);
                }
                else
                {
                    writer.StartElementInNamespace(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
                    writer.WriteEncodedAttribute(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)], fontName);
                    writer.StartElementInNamespace(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
                    writer.WriteEncodedAttribute(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)], BookmarkStart.b("", num));
                    writer.EndElement();
                    writer.EndElement();
                }
            }
        }

        // The document's remaining fonts are then appended. It skips any already written from
        // fontNames and any whose jbj value is empty.
        foreach (FontInfo tmpFontInfo in document.FontInfoList)
        {
            if (!fontKeyList.Contains(tmpFontInfo.jbj()) && tmpFontInfo.jbj() != string.Empty)
            {
                WriteProperties(tmpFontInfo);
            }
        }

        writer.EndElement();
        writer.Flush();
        archive.tjb(BookmarkStart.b("", num), ms, false, FileAttributes.Archive);
        kni(kmy());
    }

    /// <summary>
    /// For each key from klj, resolves a font entry and attaches font data to it. It does nothing
    /// unless EmbedFontsInFile is set and klj has entries. Private font files are tried first.
    /// Installed system fonts are used only if EmbedSystemFonts is set and no private file matched.
    /// </summary>
    private void EmbedFonts()
    {
        int num = 2;
        if (!document.EmbedFontsInFile || klj().Count <= 0)
        {
            return;
        }

        foreach (string fontKey in klj())
        {
            string fontName = fontKey;
            FontStyle fontStyle = FontStyle.Regular;
            Access fontAccess = Access.Regular;
            // The name is the text before the first underscore. RemoveEmptyEntries means a key
            // "_x" yields "x", and a key without underscores is used whole.
            string[] nameParts = fontKey.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            if (nameParts.Length > 0)
            {
                fontName = nameParts[0];
            }

            // The markers are tested in order and only the first match applies, so a key matching
            // the bold-italic marker is never downgraded to bold or italic alone.
            if (fontKey.Contains(BookmarkStart.b("", num)))
            {
                fontStyle = fontStyle | FontStyle.Bold | FontStyle.Italic;
                fontAccess = Access.BoldItalic;
            }
            else if (fontKey.Contains(BookmarkStart.b("", num)))
            {
                fontStyle |= FontStyle.Bold;
                fontAccess = Access.Bold;
            }
            else if (fontKey.Contains(BookmarkStart.b("", num)))
            {
                fontStyle |= FontStyle.Italic;
                fontAccess = Access.Italic;
            }

            // A missing entry is created, added and then fetched back from the list, so data is
            // attached to the instance the list holds. If that lookup still yields null, the key
            // is skipped.
            FontInfo tmpFont = null;
            if (document.FontInfoList.adtk(fontName))
            {
                tmpFont = document.FontInfoList.adtl(fontName);
            }
            else
            {
                tmpFont = new FontInfo(document, fontName);
                document.FontInfoList.adtm(tmpFont);
                tmpFont = document.FontInfoList.adtl(fontName);
            }

            if (tmpFont == null)
            {
                continue;
            }

            bool embedded = false;
            if (document.PrivateFontList.Count > 0)
            {
                foreach (PrivateFontPath privateFont in document.PrivateFontList)
                {
                    string privateFontName = privateFont.FontName;
                    FontStyle privateFontStyle = privateFont.FontStyle;
                    string fontPath = privateFont.FontPath;
                    // A private font matches only when its file exists, its lower-cased name
                    // equals fontName and its style is exactly the requested one. Every match
                    // calls jbk and sets embedded.
                    if (File.Exists(fontPath)
                        && privateFontName.ToLowerInvariant().Equals(fontName)
                        && privateFontStyle == fontStyle)
                    {
                        byte[] fontData = File.ReadAllBytes(fontPath);
                        tmpFont.jbk(fontData, Switch.Obfuscated, fontAccess, false);
                        embedded = true;
                    }
                }
            }

            if (embedded || !document.EmbedSystemFonts)
            {
                continue;
            }

            // A Font built from a name that is not installed falls back to another family, so
            // comparing systemFont.Name with fontName confirms the requested font was really
            // found. The size of 1 matters only for constructing the font, and using disposes the
            // Font after its bytes are taken.
            using (Font systemFont = new Font(fontName, 1f, fontStyle))
            {
                if (systemFont.Name.ToLowerInvariant().Equals(fontName))
                {
                    byte[] fontBytes = FontBytesExtractor.qfh(systemFont);
                    tmpFont.jbk(fontBytes, Switch.Obfuscated, fontAccess, false);
                }
            }
        }
    }

    #endregion

	#endregion
}
