/*
 * Turns a document into one XML stream: the document's parts are written into the archive, and
 * then every archive entry is written out as an XML element. EmbedFonts and EmbedFontFiles feed
 * that archive. EmbedFontFiles attaches font bytes to the document's font list, and EmbedFonts
 * then writes the font list as a part plus the font entries folder. The WriteEntries pair walks
 * virtual folders and adds their link and file streams to the archive by concatenating key paths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec;

internal partial class DocxPackageWriter : IDisposable
{
    internal void WriteDocument(Stream stream, Document document)
    {
        // The flag is set before any part is produced, so code that runs during WriteParts can
        // tell that a save is in progress.
        this.isWriting = true;
        document.DocxNameSpace.Initialize(false);
        WriteParts(document);
        List<StreamHolder> entries = new List<StreamHolder>();
        // Entries exist only if WriteParts created an archive. Otherwise the root element is
        // written empty.
        if (archive != null)
        {
            DirectoryNode root = new DirectoryNode();
            root.WalkEntries(archive);
            entries.AddRange(root.GetChildren());
            root = null;
        }
        XmlWriterSettings writerSettings = new XmlWriterSettings();
        // The writer is flushed but never closed here, so the caller keeps control of the stream.
        XmlWriter xmlWriter = XmlWriter.Create(stream, writerSettings);
        xmlWriter.WriteProcessingInstruction(BookmarkStart.b("兩布嬸峳敷娵慢嵤幦娴帣", 1), BookmarkStart.b("", 1));
        xmlWriter.WriteProcessingInstruction(BookmarkStart.b("筎彏夑媄娇窅㤰丠", 1), BookmarkStart.b("呯宏峏孝媌岸委介崕位妳½", 1));
        xmlWriter.WriteStartElement(BookmarkStart.b("專忲崲", 1), BookmarkStart.b("榕恖崪", 1), BookmarkStart.b("改恳婉偲", 1));
        foreach (StreamHolder entry in entries)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("匮妣崥", 1), BookmarkStart.b("娮弙嬨湍", 1), BookmarkStart.b("娮妣夥", 1));
            // Each entry element carries the entry's label and file name as attributes.
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1), entry.Label());
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1), entry.FileName());
            // When the label ends with either of two suffixes, the entry's stream is parsed as XML
            // and copied node by node into a child element. Every other entry is stored as base64
            // text.
            if (entry.Label().EndsWith(BookmarkStart.b("", 1)) || entry.Label().EndsWith(BookmarkStart.b("", 1)))
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1));
                XmlReader reader = OpenReader(entry.BaseStream());
                // WriteNode advances the reader past each node it copies, so this loop ends once
                // the reader reaches end of file.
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
                xmlWriter.WriteStartElement(BookmarkStart.b("匮妣崥", 1), BookmarkStart.b("娮妣嬅面", 1), BookmarkStart.b("娮妣夥", 1));
                string s = ReadStreamAsBase64(entry.BaseStream());
                xmlWriter.WriteString(s);
                s = null;
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            // The entry's stream is disposed as soon as it has been written, so entries cannot be
            // reused after this method.
            entry.Dispose();
        }
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        entries.Clear();
        entries = null;
    }

    /// <summary>
    /// Reads the whole stream from position 0 in a single Read call into an array sized by its
    /// Length. Length is cast to int, so this only handles streams under 2 GB. The position is
    /// reset afterwards so the stream can be read again.
    /// </summary>
    private string ReadStreamAsBase64(Stream data)
    {
        data.Position = 0;
        byte[] bytes = new byte[data.Length];
        data.Read(bytes, 0, (int)data.Length);
        string s = Convert.ToBase64String(bytes);
        bytes = null;
        data.Position = 0;
        return s;
    }

    /// <summary>
    /// Link keys are added to the archive as given, without the folder prefix. Files are added
    /// under the folder name. Subfolders are written between the two steps.
    /// </summary>
    private void WriteEntries(VirtualFolder folder)
    {
        string path = folder.Name();
        string[] linkKeys = new string[folder.Links().Count];
        folder.Links().Keys.CopyTo(linkKeys, 0);
        for (int i = 0; i < linkKeys.Length; i++)
        {
            path = linkKeys[i];
            archive.AddEntry(path, folder.Links()[linkKeys[i]].BaseStream(), false, FileAttributes.Archive);
        }
        path = folder.Name();
        // When the folder name matches one particular value, it gets a prefix before it is used as
        // the base path for subfolders and files.
        if (path == BookmarkStart.b("", 6))
        {
            path = BookmarkStart.b("", 6) + path;
        }
        WriteEntries(path, folder.Folders());
        string[] fileKeys = new string[folder.Files().Count];
        folder.Files().Keys.CopyTo(fileKeys, 0);
        for (int j = 0; j < fileKeys.Length; j++)
        {
            string filePath = path + fileKeys[j];
            archive.AddEntry(filePath, folder.Files()[fileKeys[j]].BaseStream(), false, FileAttributes.Archive);
        }
    }

    /// <summary>
    /// Makes three passes over the same key snapshot: links of every folder first, then files of
    /// every folder, then recursion. Paths are plain string concatenation with no separator
    /// inserted, so the keys must already carry their own separators.
    /// </summary>
    private void WriteEntries(string basePath, Dictionary<string, VirtualFolder> folders)
    {
        string path = basePath;
        string[] folderKeys = new string[folders.Count];
        folders.Keys.CopyTo(folderKeys, 0);
        for (int i = 0; i < folderKeys.Length; i++)
        {
            path = basePath + folderKeys[i];
            string[] linkKeys = new string[folders[folderKeys[i]].Links().Count];
            folders[folderKeys[i]].Links().Keys.CopyTo(linkKeys, 0);
            for (int j = 0; j < linkKeys.Length; j++)
            {
                string linkPath = path + linkKeys[j];
                archive.AddEntry(linkPath, folders[folderKeys[i]].Links()[linkKeys[j]].BaseStream(), false, FileAttributes.Archive);
            }
        }
        for (int i = 0; i < folderKeys.Length; i++)
        {
            path = basePath + folderKeys[i];
            string[] fileKeys = new string[folders[folderKeys[i]].Files().Count];
            folders[folderKeys[i]].Files().Keys.CopyTo(fileKeys, 0);
            for (int j = 0; j < fileKeys.Length; j++)
            {
                string filePath = path + fileKeys[j];
                archive.AddEntry(filePath, folders[folderKeys[i]].Files()[fileKeys[j]].BaseStream(), false, FileAttributes.Archive);
            }
        }
        for (int i = 0; i < folderKeys.Length; i++)
        {
            path = basePath + folderKeys[i];
            string[] subFolderKeys = new string[folders[folderKeys[i]].Folders().Count];
            folders[folderKeys[i]].Folders().Keys.CopyTo(subFolderKeys, 0);
            for (int j = 0; j < subFolderKeys.Length; j++)
            {
                string subPath = path + subFolderKeys[j];
                // The recursion passes the subfolder's own child dictionary, so the next call adds
                // entries for the grandchildren under this subfolder path.
                WriteEntries(subPath, folders[folderKeys[i]].Folders()[subFolderKeys[j]].Folders());
            }
        }
    }

    private void EmbedFonts()
    {
        // Font bytes are attached first, so the WriteProperties calls below see any embedded data.
        EmbedFontFiles();
        // The part is skipped only when there is no name list and the document has no fonts.
        if (fontNames == null && document.FontInfoList.GetCount() == 0)
            return;
        BeginPart(true);
        ResetRelationshipIndex();
        namespaceMap = document.DocxNameSpace.GetNamespaceMaps()[BookmarkStart.b("", 5)];
        MemoryStream stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.WriteStartElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
        writer.WriteAttribute(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, namespaceMap[BookmarkStart.b("", 5)]);
        writer.WriteAttribute(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, namespaceMap[BookmarkStart.b("", 5)]);
        writer.WriteAttribute(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, namespaceMap[BookmarkStart.b("", 5)]);
        writer.WriteAttribute(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, namespaceMap[BookmarkStart.b("", 5)]);
        writer.WriteAttribute(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        List<string> writtenFonts = new List<string>();
        // Names from fontNames are written in their given order. Known fonts get full properties
        // and are recorded. Unknown names get a minimal element holding the name and one child
        // with a fixed attribute.
        if (fontNames != null)
        {
            foreach (string fontName in fontNames)
            {
                if (document.FontInfoList.Contains(fontName))
                {
                    writtenFonts.Add(fontName);
                    FontInfo fontInfo = document.FontInfoList.Get(fontName);
                    WriteProperties(fontInfo);
                }
                else
                {
                    writer.WriteStartElement(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
                    writer.WriteAttribute(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)], fontName);
                    writer.WriteStartElement(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
                    writer.WriteAttribute(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)], BookmarkStart.b("", 5));
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }
        foreach (FontInfo fontInfo in document.FontInfoList)
        {
            // Fonts already written above, and fonts with an empty name, are skipped, so each
            // listed font appears once in this pass.
            if (!writtenFonts.Contains(fontInfo.GetName()) && fontInfo.GetName() != string.Empty)
            {
                WriteProperties(fontInfo);
            }
        }
        writer.WriteEndElement();
        writer.Flush();
        archive.AddEntry(BookmarkStart.b("", 5), stream, false, FileAttributes.Archive);
        // The part stream is added first, then the font entries folder is written through the
        // folder walker.
        WriteEntries(GetFontEntries());
    }

    private void EmbedFontFiles()
    {
        if (!document.EmbedFontsInFile)
            return;
        if (GetEmbeddedFontNames().Count <= 0)
            return;
        foreach (string key in GetEmbeddedFontNames())
        {
            string fontName = key;
            FontStyle style = FontStyle.Regular;
            Alignment alignment = Alignment.Regular;
            // The font name is the first non-empty part before an underscore. For example
            // "Arial_x" gives "Arial", and a key without underscores is used whole.
            string[] parts = key.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 0)
            {
                fontName = parts[0];
            }
            // The first substring that matches decides the style. The combined bold-and-italic
            // case is tested before bold alone and italic alone.
            if (key.Contains(BookmarkStart.b("", 1)))
            {
                style = style | FontStyle.Bold | FontStyle.Italic;
                alignment = Alignment.BoldItalic;
            }
            else if (key.Contains(BookmarkStart.b("", 1)))
            {
                style |= FontStyle.Bold;
                alignment = Alignment.Bold;
            }
            else if (key.Contains(BookmarkStart.b("", 1)))
            {
                style |= FontStyle.Italic;
                alignment = Alignment.Italic;
            }
            FontInfo fontInfo = null;
            if (document.FontInfoList.Contains(fontName))
            {
                fontInfo = document.FontInfoList.Get(fontName);
            }
            else
            {
                fontInfo = new FontInfo(document, fontName);
                document.FontInfoList.Add(fontInfo);
                // The font is read back from the list after being added, and the loop skips the
                // key if that lookup yields null.
                fontInfo = document.FontInfoList.Get(fontName);
            }
            if (fontInfo == null)
                continue;
            bool embedded = false;
            if (document.PrivateFontList.Count > 0)
            {
                foreach (PrivateFontPath privateFont in document.PrivateFontList)
                {
                    string privateName = privateFont.FontName;
                    FontStyle privateStyle = privateFont.FontStyle;
                    string privatePath = privateFont.FontPath;
                    // The private name is lowercased but fontName is not, so only keys whose name
                    // part is already lowercase can match. The style must also be equal exactly.
                    // Every matching private font adds its data.
                    if (File.Exists(privatePath) && privateName.ToLowerInvariant().Equals(fontName) && privateStyle == style)
                    {
                        byte[] fontData = File.ReadAllBytes(privatePath);
                        fontInfo.AddFontData(fontData, ContentKind4.TrueType, alignment, false);
                        embedded = true;
                    }
                }
            }
            // System fonts are used only when no private file matched and the document allows
            // embedding system fonts.
            if (embedded || !document.EmbedSystemFonts)
                continue;
            using (Font font = new Font(fontName, 1f, style))
            {
                // System.Drawing substitutes a default family when the requested one is missing.
                // Comparing the resolved name stops bytes from a different font being embedded
                // under this name.
                if (font.Name.ToLowerInvariant().Equals(fontName))
                {
                    byte[] fontData = FontSerializer.GetFontBytes(font);
                    fontInfo.AddFontData(fontData, ContentKind4.TrueType, alignment, false);
                }
            }
        }
    }
}
