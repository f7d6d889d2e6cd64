/*
 * Serializes a document as one flat XML package, and writes package folder trees and the font
 * table into a zip-style archive. WriteXmlPart first runs WriteDocumentParts to fill the archive,
 * flattens it into a list of parts, and then writes each part as an XML element, either
 * base64-encoded or copied node by node. The two WritePackageFiles overloads walk a FolderNode
 * tree and add each link and file stream as an archive entry whose key is the joined folder names.
 * EmbedFonts calls EmbedFontFaces first, so fonts found in text runs are in FontInfoList before
 * the font table is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Collections;
using WelriTec;

internal partial class DocxPackageWriter : IDisposable
{
    internal void WriteXmlPart(Stream stream, Document doc)
    {
        // Set before WriteDocumentParts, so part writers called from there see that an export is
        // running.
        isExporting = true;
        doc.DocxNameSpace.SetTargetNamespace(false);
        WriteDocumentParts(doc);
        // Stays empty when there is no archive; the output then holds only the root element.
        List<DocumentPart> AllPackagePart = new List<DocumentPart>();
        if (archive != null)
        {
            // FolderTree turns the archive's nested entries into one list of parts.
            FolderTree flatOpcDataBuilder = new FolderTree();
            flatOpcDataBuilder.AddChildren(archive);
            AllPackagePart.AddRange(flatOpcDataBuilder.ListChildItems());
            flatOpcDataBuilder = null;
        }
        XmlWriterSettings settings = new XmlWriterSettings();
        XmlWriter writer = XmlWriter.Create(stream, settings);
        // Two processing instructions go before the root element. All element and attribute names
        // below are fixed strings.
        writer.WriteProcessingInstruction(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
        writer.WriteProcessingInstruction(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
        writer.WriteStartElement(BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18));
        // Each part becomes one element carrying its name and content type, and is disposed as
        // soon as it is written.
        foreach (DocumentPart item in AllPackagePart)
        {
            writer.WriteStartElement(BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18));
            writer.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18), item.GetName());
            writer.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18), item.GetContentType());
            // Parts whose names end in neither of the two suffixes are treated as binary and
            // base64-encoded. The rest are copied as XML.
            if (!item.GetName().EndsWith(BookmarkStart.b("", 18)) && !item.GetName().EndsWith(BookmarkStart.b("", 18)))
            {
                writer.WriteStartElement(BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18));
                string buff = EncodeToBase64(item.GetStream());
                writer.WriteString(buff);
                buff = null;
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18));
                XmlReader reader = OpenReader(item.GetStream());
                // WriteNode copies the current node and moves the reader past it, so this loop
                // copies the whole part until the reader reaches EOF.
                while (!reader.EOF)
                {
                    writer.WriteNode(reader, false);
                }
                reader.Close();
                reader = null;
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            item.Dispose();
        }
        writer.WriteEndElement();
        // The writer is only flushed, not closed, so the caller still owns the stream after the
        // call.
        writer.Flush();
        AllPackagePart.Clear();
        AllPackagePart = null;
    }

    /// <summary>
    /// Returns the whole stream as base64, whatever the current position. The position is set back
    /// to 0 afterwards so later readers start from the beginning.
    /// </summary>
    private string EncodeToBase64(Stream stream)
    {
        stream.Position = 0;
        byte[] buffer = new byte[stream.Length];
        // The cast to int limits this to streams shorter than 2 GB.
        stream.Read(buffer, 0, (int)stream.Length);
        string result = Convert.ToBase64String(buffer);
        buffer = null;
        stream.Position = 0;
        return result;
    }


    /// <summary>
    /// Adds this node's links under their plain keys. Nested folders and files are keyed under the
    /// node's name, with a fixed prefix added when the name equals one specific value.
    /// </summary>
    private void WritePackageFiles(FolderNode package)
    {
        string contentType = package.GetName();
        string[] OtherparrtRelationshipPackagePart = new string[package.Links().Count];
        package.Links().Keys.CopyTo(OtherparrtRelationshipPackagePart, 0);

        // Link keys are used as archive paths unchanged, with no folder prefix.
        for (int i = 0, l = OtherparrtRelationshipPackagePart.Length; i < l; i++)
        {
            contentType = OtherparrtRelationshipPackagePart[i];
            archive.AddEntry(contentType, package.Links()[OtherparrtRelationshipPackagePart[i]].GetStream(), false, FileAttributes.Archive);
        }

        contentType = package.GetName();
        if (contentType == BookmarkStart.b("", 10))
        {
            contentType = BookmarkStart.b("", 10) + contentType;
        }
        // Nested folders are written before this node's own files, so their entries come earlier
        // in the archive.
        WritePackageFiles(contentType, package.Folders());

        string[] PackagePartSetSubkeys = new string[package.Files().Count];
        package.Files().Keys.CopyTo(PackagePartSetSubkeys, 0);

        for (int i = 0, l = PackagePartSetSubkeys.Length; i < l; i++)
        {
            // Keys are joined by plain concatenation, so each key must carry its own separator.
            // For example, prefix "x/" and file "y" give "x/y".
            string vbaKey = contentType + PackagePartSetSubkeys[i];
            archive.AddEntry(vbaKey, package.Files()[PackagePartSetSubkeys[i]].GetStream(), false, FileAttributes.Archive);
        }
    }

    /// <summary>
    /// Writes the links of every folder in the set, then the files of every folder, and then
    /// recurses. Every entry key is relsKey plus the folder key plus the item key.
    /// </summary>
    private void WritePackageFiles(string relsKey, Dictionary<string, FolderNode> partSet)
    {
        string subKey = relsKey;
        string[] subRelsKey = new string[partSet.Count];
        partSet.Keys.CopyTo(subRelsKey, 0);

        for (int i = 0, l = subRelsKey.Length; i < l; i++)
        {
            subKey = relsKey + subRelsKey[i];
            string[] OtherparrtRelationshipPackagePart = new string[partSet[subRelsKey[i]].Links().Count];
            partSet[subRelsKey[i]].Links().Keys.CopyTo(OtherparrtRelationshipPackagePart, 0);

            for (int j = 0, m = OtherparrtRelationshipPackagePart.Length; j < m; j++)
            {
                // With relsKey "a/", folder "b/" and link "c", the entry key becomes "a/b/c".
                string vbaKey = subKey + OtherparrtRelationshipPackagePart[j];
                archive.AddEntry(vbaKey, partSet[subRelsKey[i]].Links()[OtherparrtRelationshipPackagePart[j]].GetStream(), false, FileAttributes.Archive);
            }
        }

        for (int i = 0, l = subRelsKey.Length; i < l; i++)
        {
            subKey = relsKey + subRelsKey[i];
            string[] PackagePartSetSubkeys = new string[partSet[subRelsKey[i]].Files().Count];
            partSet[subRelsKey[i]].Files().Keys.CopyTo(PackagePartSetSubkeys, 0);

            for (int j = 0, m = PackagePartSetSubkeys.Length; j < m; j++)
            {
                string vbaKey = subKey + PackagePartSetSubkeys[j];
                archive.AddEntry(vbaKey, partSet[subRelsKey[i]].Files()[PackagePartSetSubkeys[j]].GetStream(), false, FileAttributes.Archive);
            }
        }

        // The recursion is given the folders of each grandchild, with the grandchild's key added
        // to the prefix, so the tree is walked one level per call.
        for (int i = 0, l = subRelsKey.Length; i < l; i++)
        {
            subKey = relsKey + subRelsKey[i];
            string[] subRels = new string[partSet[subRelsKey[i]].Folders().Count];
            partSet[subRelsKey[i]].Folders().Keys.CopyTo(subRels, 0);
            for (int j = 0, m = subRels.Length; j < m; j++)
            {
                string vbaKey = subKey + subRels[j];
                WritePackageFiles(vbaKey, partSet[subRelsKey[i]].Folders()[subRels[j]].Folders());
            }
        }
    }

    private void EmbedFonts()
    {
        // Runs first because it can add new FontInfo entries. The empty check below then counts
        // those as well.
        this.EmbedFontFaces();
        if (this.fontNames == null && this.document.FontInfoList.GetCount() == 0)
        {
            return;
        }
        this.SetSkipEmptyFlag(true);
        this.ResetPartCounter();
        // The namespace map chosen here supplies the namespace URIs for the elements and
        // attributes written below.
        this.tagNames = this.document.DocxNameSpace.GetNamespaceMaps()[BookmarkStart.b("", 1)];

        MemoryStream stream = new MemoryStream();
        this.writer = this.CreateWriter(stream);
        this.writer.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1), this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.WritePrefixedAttribute(BookmarkStart.b("", 1), BookmarkStart.b("", 1), (string)null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.WritePrefixedAttribute(BookmarkStart.b("", 1), BookmarkStart.b("", 1), (string)null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.WritePrefixedAttribute(BookmarkStart.b("", 1), BookmarkStart.b("", 1), (string)null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.WritePrefixedAttribute(BookmarkStart.b("", 1), BookmarkStart.b("", 1), (string)null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.WritePrefixedAttribute(BookmarkStart.b("", 1), BookmarkStart.b("", 1), (string)null, BookmarkStart.b("", 1));
        List<string> writtenNames = new List<string>();
        // Names in fontNames are written first and in their own order. A name with no FontInfo
        // still gets a minimal element holding its name and one child with a fixed attribute.
        if (this.fontNames != null)
        {
            foreach (string current in this.fontNames)
            {
                if (this.document.FontInfoList.Contains(current))
                {
                    writtenNames.Add(current);
                    FontInfo fontInfo = this.document.FontInfoList.GetFont(current);
                    this.WriteFontRecord(fontInfo);
                }
                else
                {
                    this.writer.WriteStartElement(BookmarkStart.b("", 1), this.tagNames[BookmarkStart.b("", 1)]);
                    this.writer.WriteAttribute(BookmarkStart.b("", 1), this.tagNames[BookmarkStart.b("", 1)], current);
                    this.writer.WriteStartElement(BookmarkStart.b("", 1), this.tagNames[BookmarkStart.b("", 1)]);
                    this.writer.WriteAttribute(BookmarkStart.b("", 1), this.tagNames[BookmarkStart.b("", 1)], BookmarkStart.b("", 1));
                    this.writer.WriteEndElement();
                    this.writer.WriteEndElement();
                }
            }
        }
        // All remaining FontInfo entries are written next. Names already written above and empty
        // names are skipped, so a font listed in both places appears only once.
        IEnumerator enumerator = this.document.FontInfoList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                FontInfo fontInfo2 = (FontInfo)enumerator.Current;
                if (!writtenNames.Contains(fontInfo2.FontName) && fontInfo2.FontName != string.Empty)
                {
                    this.WriteFontRecord(fontInfo2);
                }
            }
        }
        finally
        {
            // Disposes the enumerator the same way foreach would, because the loop walks it by
            // hand.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        this.writer.WriteEndElement();
        this.writer.Flush();
        // The finished table is stored as a fixed archive entry. Any embedded binary parts are
        // written afterwards.
        this.archive.AddEntry(BookmarkStart.b("", 1), stream, false, FileAttributes.Archive);
        WriteEmbeddedFiles(this.BinaryParts);
    }

    /// <summary>
    /// Does nothing unless the document asks for embedded fonts and at least one text-run key
    /// exists. Each key names a font and may carry style markers.
    /// </summary>
    private void EmbedFontFaces()
    {
        if (!this.document.EmbedFontsInFile)
        {
            return;
        }
        if (this.TextRuns.Count <= 0)
        {
            return;
        }
        FontInfo fontInfo = null;
        foreach (string current in this.TextRuns)
        {
            string fontName = current;
            FontStyle fontStyle = FontStyle.Regular;
            WelriTec.Documents.EmbeddedFontStyle fontContext = WelriTec.Documents.EmbeddedFontStyle.Regular;
            // The font name is the first non-empty piece before an underscore. For example,
            // "Arial_x" gives "Arial". If a key is only underscores, the split returns nothing and
            // the whole key is used.
            string[] array = current.Split(new char[]
            {
                '_'
            }, StringSplitOptions.RemoveEmptyEntries);
            if (array.Length > 0)
            {
                fontName = array[0];
            }
            // The markers are tested in order and only the first match counts, so the combined
            // bold-and-italic case is checked before the single styles.
            if (current.Contains(BookmarkStart.b("", 8)))
            {
                fontStyle |= (FontStyle.Bold | FontStyle.Italic);
                fontContext = WelriTec.Documents.EmbeddedFontStyle.BoldItalic;
            }
            else
            {
                if (current.Contains(BookmarkStart.b("", 8)))
                {
                    fontStyle |= FontStyle.Bold;
                    fontContext = WelriTec.Documents.EmbeddedFontStyle.Bold;
                }
                else
                {
                    if (current.Contains(BookmarkStart.b("", 8)))
                    {
                        fontStyle |= FontStyle.Italic;
                        fontContext = WelriTec.Documents.EmbeddedFontStyle.Italic;
                    }
                }
            }
            fontInfo = null;
            if (this.document.FontInfoList.Contains(fontName))
            {
                fontInfo = this.document.FontInfoList.GetFont(fontName);
            }
            else
            {
                fontInfo = new FontInfo(this.document, fontName);
                this.document.FontInfoList.Add(fontInfo);
                // The entry is looked up again after Add, so the instance the list holds is the
                // one that receives the font data.
                fontInfo = this.document.FontInfoList.GetFont(fontName);
            }
            if (fontInfo == null)
            {
                continue;
            }
            bool flag = false;
            if (this.document.PrivateFontList.Count > 0)
            {
                foreach (PrivateFontPath current2 in this.document.PrivateFontList)
                {
                    string fontName2 = current2.FontName;
                    FontStyle fontStyle2 = current2.FontStyle;
                    string fontPath = current2.FontPath;
                    // The private font's name, lowercased, must equal the name taken from the run
                    // key, and its style must match exactly. Each match reads the whole file and
                    // adds it as OpenType.
                    if (File.Exists(fontPath) && fontName2.ToLowerInvariant().Equals(fontName) && fontStyle2 == fontStyle)
                    {
                        byte[] buff = File.ReadAllBytes(fontPath);
                        fontInfo.AddEmbeddedFont(buff, WelriTec.Documents.EmbeddedFontFormat.OpenType, fontContext, false);
                        flag = true;
                    }
                }
            }
            // Installed system fonts are tried only when no private font matched and the document
            // allows system-font embedding.
            if (flag || !this.document.EmbedSystemFonts)
            {
                continue;
            }
            // The size does not matter here because only the font data is taken. The name check
            // below is needed because System.Drawing silently substitutes another family when the
            // requested name is not installed.
            Font font = new Font(fontName, 1f, fontStyle);
            try
            {
                if (font.Name.ToLowerInvariant().Equals(fontName))
                {
                    byte[] data = FontBytes.GetFontData(font);
                    fontInfo.AddEmbeddedFont(data, WelriTec.Documents.EmbeddedFontFormat.OpenType, fontContext, false);
                }
            }
            finally
            {
                // The Font wraps a GDI+ handle, so it is disposed even when reading the font data
                // throws.
                if (font != null)
                {
                    font.Dispose();
                }
            }
        }
    }
}
