/*
 * Assembles the output package: WriteManifest writes the document parts and then emits every part
 * held in adis as one XML stream, the two WriteDirectory overloads copy content streams from a
 * ContentNode tree into adis under concatenated paths, and SaveEmbeddedFonts writes a font table
 * part into adis. The methods share the instance fields adis, adit, writer, namespaceMap and
 * fontNames. SaveEmbeddedFonts calls EmbedFontFaces first, so font data found on private or system
 * fonts is attached to FontInfoList before any font record is written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Element and attribute names all come from ColumnCollection.b with key 17. If adis is null,
    /// the list stays empty and only the processing instructions and an empty root element are
    /// written. The writer is flushed but not closed, so the caller still owns the stream.
    /// </summary>
    internal void WriteManifest(Stream stream, Document doc)
    {
        int stringKey = 17;
        this.adlt = true;
        WriteDocumentParts(doc);
        List<ContentItem> xmlList = new List<ContentItem>();
        if (adis != null)
        {
            PartContainer x2w = new PartContainer();
            x2w.gcz(this.adis);
            // The PartContainer is loaded from adis and only its returned items are kept.
            xmlList.AddRange(x2w.gcy());
            x2w = null;
        }
        XmlWriter cWriter = null;
        XmlWriterSettings settings = new XmlWriterSettings();
        cWriter = XmlWriter.Create(stream, settings);
        cWriter.WriteProcessingInstruction(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        cWriter.WriteProcessingInstruction(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        cWriter.WriteStartElement(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        foreach (ContentItem element in xmlList)
        {
            cWriter.WriteStartElement(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            // Each item element gets two attributes, from isl and isg, before its content is
            // written.
            cWriter.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), element.isl());
            cWriter.WriteAttributeString(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), element.isg());
            // The suffix of isl chooses the encoding: a match on either suffix inlines the stream
            // as XML, and anything else is written as base64 text.
            if (element.isl().EndsWith(ColumnCollection.b("", stringKey)) || element.isl().EndsWith(ColumnCollection.b("", stringKey)))
            {
                cWriter.WriteStartElement(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
                XmlReader reader = OpenXmlReader(element.isj());
                // With the reader at its start, WriteNode copies every node through to the end of
                // the stream; false means default attributes from a DTD or schema are not added.
                cWriter.WriteNode(reader, false);
                reader.Close();
                reader = null;
                cWriter.WriteEndElement();
            }
            else
            {
                cWriter.WriteStartElement(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
                string base64Str = EncodeBase64(element.isj());
                cWriter.WriteString(base64Str);
                base64Str = null;
                cWriter.WriteEndElement();
            }
            cWriter.WriteEndElement();
            // Each item is disposed as soon as it is written, so the list cannot be reused
            // afterwards.
            element.Dispose();
        }
        cWriter.WriteEndElement();
        cWriter.Flush();
        xmlList.Clear();
        xmlList = null;
    }

    /// <summary>
    /// The stream must be seekable: the buffer is sized from Length, and Position is reset to zero
    /// both before reading and after, so later readers also start at the beginning.
    /// </summary>
    private string EncodeBase64(Stream fileData)
    {
        fileData.Position = 0;
        byte[] dataBuf = new byte[fileData.Length];
        fileData.Read(dataBuf, 0, (int)fileData.Length);
        string base64Str = Convert.ToBase64String(dataBuf);
        dataBuf = null;
        fileData.Position = 0;
        return base64Str;
    }

    /// <summary>
    /// Adds each gcs stream under its bare key, then computes a prefix from gct, hands the gcr
    /// children to the overload, and finally adds each gcq stream under prefix plus key. For
    /// example, a prefix "p" and a key "a" give the path "pa".
    /// </summary>
    private void WriteDirectory(ContentNode block)
    {
        int stringKey = 9;
        string relationId = block.gct();
        string[] arrId = new string[block.gcs().Count];
        block.gcs().Keys.CopyTo(arrId, 0);
        for (int i = 0; i < arrId.Length; i++)
        {
            relationId = arrId[i];
            // Unlike the gcq entries, these paths carry no prefix.
            adis.afjq(relationId, block.gcs()[arrId[i]].isj(), false, FileAttributes.Archive);
        }
        // Read again because the loop above reused relationId for the keys.
        relationId = block.gct();
        // Only this one gct value has another string placed in front of it.
        if (relationId == ColumnCollection.b("", stringKey))
            relationId = ColumnCollection.b("", stringKey) + relationId;
        WriteDirectory(relationId, block.gcr());
        string[] imgIds = new string[block.gcq().Count];
        block.gcq().Keys.CopyTo(imgIds, 0);
        for (int j = 0; j < imgIds.Length; j++)
        {
            string nextEntryPath = relationId + imgIds[j];
            adis.afjq(nextEntryPath, block.gcq()[imgIds[j]].isj(), false, FileAttributes.Archive);
        }
    }

    /// <summary>
    /// Runs three passes over the child keys. The first adds every child's gcs streams and the
    /// second every child's gcq streams, both under prefix plus child key plus entry key. The third
    /// recurses into each gcr entry, using the extended path and that entry's own gcr dictionary.
    /// Every gcs stream at a level is therefore added before any gcq stream. Recursion ends where
    /// the gcr dictionaries are empty.
    /// </summary>
    private void WriteDirectory(string EntryPathPart, Dictionary<string, ContentNode> htHeader)
    {
        // Keeps the incoming prefix, since EntryPathPart is rebuilt for each child.
        string relationShipId = EntryPathPart;
        string[] arrId = new string[htHeader.Count];
        htHeader.Keys.CopyTo(arrId, 0);
        for (int i = 0; i < arrId.Length; i++)
        {
            EntryPathPart = relationShipId + arrId[i];
            string[] imgIds = new string[(htHeader[arrId[i]].gcs()).Count];
            (htHeader[arrId[i]].gcs()).Keys.CopyTo(imgIds, 0);
            for (int j = 0; j < imgIds.Length; j++)
            {
                string nextEntryPath = EntryPathPart + imgIds[j];
                adis.afjq(nextEntryPath, htHeader[arrId[i]].gcs()[imgIds[j]].isj(), false, FileAttributes.Archive);
            }
        }
        for (int i = 0; i < arrId.Length; i++)
        {
            EntryPathPart = relationShipId + arrId[i];
            string[] imgIds = new string[(htHeader[arrId[i]].gcq()).Count];
            htHeader[arrId[i]].gcq().Keys.CopyTo(imgIds, 0);
            for (int j = 0; j < imgIds.Length; j++)
            {
                string nextEntryPath = EntryPathPart + imgIds[j];
                adis.afjq(nextEntryPath, htHeader[arrId[i]].gcq()[imgIds[j]].isj(), false, FileAttributes.Archive);
            }
        }
        for (int i = 0; i < arrId.Length; i++)
        {
            EntryPathPart = relationShipId + arrId[i];
            string[] imgIds = new string[(htHeader[arrId[i]].gcr()).Count];
            htHeader[arrId[i]].gcr().Keys.CopyTo(imgIds, 0);
            for (int j = 0; j < imgIds.Length; j++)
            {
                string nextEntryPath = EntryPathPart + imgIds[j];
                WriteDirectory(nextEntryPath, htHeader[arrId[i]].gcr()[imgIds[j]].gcr());
            }
        }
    }

    /// <summary>
    /// Returns early only when fontNames is null and FontInfoList.yrz() returns zero. Otherwise it
    /// writes a root with namespace declarations from the map chosen by aelb into a MemoryStream,
    /// then font records, stores that stream in adis under a fixed name, and calls
    /// WriteEmbeddedFiles.
    /// </summary>
    private void SaveEmbeddedFonts()
    {
        int stringKey = 19;
        // Must run first so that FontInfoList already holds any font data to be embedded.
        this.EmbedFontFaces();
        if (this.fontNames == null && adit.FontInfoList.yrz() == 0)
            return;
        this.adni(true);
        this.ResetPartCounter();
        this.namespaceMap = adit.DocxNameSpace.aelb()[ColumnCollection.b("", stringKey)];
        MemoryStream fileData = new MemoryStream();
        this.writer = CreateXmlWriter(fileData);
        this.writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        this.writer.vcp(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), null, namespaceMap[ColumnCollection.b("", stringKey)]);
        this.writer.vcp(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), null, namespaceMap[ColumnCollection.b("", stringKey)]);
        this.writer.vcp(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), null, namespaceMap[ColumnCollection.b("", stringKey)]);
        this.writer.vcp(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), null, namespaceMap[ColumnCollection.b("", stringKey)]);
        this.writer.vcp(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), null, ColumnCollection.b("", stringKey));
        // Names written in the first pass are remembered here so the second pass does not write
        // them again.
        List<string> adittedFontList = new List<string>();
        if (this.fontNames != null)
        {
            foreach (string fontName in this.fontNames)
            {
                if (adit.FontInfoList.ysb(fontName))
                {
                    adittedFontList.Add(fontName);
                    EmbeddedFont fonts = adit.FontInfoList.ysa(fontName);
                    this.WriteFontRecord(fonts);
                }
                else
                {
                    this.writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                    this.writer.vcq(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], fontName);
                    this.writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                    this.writer.vcq(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], ColumnCollection.b("", stringKey));
                    this.writer.vcq();
                    this.writer.vcq();
                }
            }
        }
        // The second pass writes the remaining fonts in FontInfoList that were not in fontNames.
        foreach (EmbeddedFont font in adit.FontInfoList)
        {
            // List.Contains uses ordinal, case-sensitive string equality.
            if (adittedFontList.Contains(font.uxc()))
                continue;
            // Fonts with an empty name are never written.
            if (font.uxc() == string.Empty)
                continue;
            this.WriteFontRecord(font);
        }
        this.writer.vcq();
        this.writer.vct();
        this.adis.afjq(ColumnCollection.b("", stringKey), fileData, false, FileAttributes.Archive);
        this.WriteEmbeddedFiles(this.adnu());
    }

    /// <summary>
    /// Does nothing unless EmbedFontsInFile is set and admh() returns at least one name. For each
    /// name it works out a family and a style, gets or creates the matching EmbeddedFont in
    /// FontInfoList, and attaches data from the matching private font files. Only when none of them
    /// matches, and EmbedSystemFonts is set, does it try the installed system font.
    /// </summary>
    void EmbedFontFaces()
    {
        int stringKey = 6;
        if (this.adit.EmbedFontsInFile == false)
        {
            return;
        }
        if (admh().Count <= 0)
        {
            return;
        }
        string fd;
        FontStyle fs;
        EmbeddedFontStyle cfs;
        byte[] fontData;
        string[] splitName;
        EmbeddedFont fnts;
        // extracting names of existed fonts in the document
        foreach (string fontName in admh())
        {
            fd = fontName;
            fs = FontStyle.Regular;
            cfs = EmbeddedFontStyle.Regular;
            // checking the fonts in the document if it is already saved format name as 'calibri_Bold'
            splitName = fontName.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            // RemoveEmptyEntries drops empty pieces: "_Bold" gives "Bold" as the family, and a
            // name of only underscores leaves fd as the whole name.
            if (splitName.Length > 0)
            {
                fd = splitName[0];
            }
            // The Bold and Italic test comes first and only the first matching branch applies, so
            // a name that matches it is never treated as Bold only or Italic only.
            if (fontName.Contains(ColumnCollection.b("", stringKey)))
            {
                fs = fs | FontStyle.Bold | FontStyle.Italic;
                cfs = EmbeddedFontStyle.BoldItalic;
            }
            else if (fontName.Contains(ColumnCollection.b("", stringKey)))
            {
                fs |= FontStyle.Bold;
                cfs = EmbeddedFontStyle.Bold;
            }
            else if (fontName.Contains(ColumnCollection.b("", stringKey)))
            {
                fs |= FontStyle.Italic;
                cfs = EmbeddedFontStyle.Italic;
            }
            fnts = null;
            if (adit.FontInfoList.ysb(fd))
            {
                fnts = adit.FontInfoList.ysa(fd);
            }
            else
            {
                fnts = new EmbeddedFont(adit, fd);
                adit.FontInfoList.ysb(fnts);
                fnts = adit.FontInfoList.ysa(fd);
            }
            // Names whose lookup returns null are skipped.
            if (fnts == null)
                continue;
            bool alredyEmbeded = false;
            // If Private Fonts have been added those font will be embedded
            if (adit.PrivateFontList.Count > 0)
            {
                // Every private font that matches the style, exists on disk and has a matching
                // name is passed to uxf, so several files can be added to one font.
                foreach (PrivateFontPath font in adit.PrivateFontList)
                {
                    string fontName1 = font.FontName;
                    FontStyle style = font.FontStyle;
                    string filePath = font.FontPath;
                    // finding fonts with style in the doc
                    if (style != fs)
                    {
                        continue;
                    }
                    if (!File.Exists(filePath))
                    {
                        continue;
                    }
                    // The private font name is lowercased, but fd is compared as it is.
                    if (!(fontName1.ToLowerInvariant().Equals(fd)))
                    {
                        continue;
                    }
                    fontData = File.ReadAllBytes(filePath);
                    fnts.uxf(fontData, EmbeddedFontFormat.OpenType, cfs, false);
                    alredyEmbeded = true;
                }
            }
            // Once a private font has matched, the system font is not tried.
            if (alredyEmbeded)
                continue;
            //if Emded SystemFonts
            if (adit.EmbedSystemFonts)
            {
                // GDI+ swaps in a fallback family when the named one is missing, so the data is
                // taken only when the resolved name, lowercased, equals fd. The using block
                // disposes the font.
                using (Font tmpFont = new Font(fd, 1.0f, fs))
                {
                    if (tmpFont.Name.ToLowerInvariant().Equals(fd))
                    {
                        fontData = FontDataConverter.utd(tmpFont);
                        fnts.uxf(fontData, EmbeddedFontFormat.OpenType, cfs, false);
                    }
                }
            }
        }
    }
}
