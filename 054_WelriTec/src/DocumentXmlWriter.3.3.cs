/*
 * Copies directory trees into the compound file and builds a font table plus a types list for font
 * streams, both as XML. WriteFolder adds a node's links, then hands its subdirectories to the
 * recursive WriteFolderChildren, then adds its files. WriteFontTable writes the fonts XML and then
 * calls AddStreamsToStorage with the collected font streams. Both XML methods reassign the shared
 * xmlWriter field to a new writer over a fresh MemoryStream, so each must finish its XML before
 * the next one starts.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;

internal partial class DocumentXmlWriter : IDisposable
{
    private void WriteFolder(DirectoryNode folder)
    {
        var filePath = folder.Name();
        // Link keys are added exactly as they stand, with no folder prefix, while file keys below
        // are prefixed with the folder name.
        foreach (var link in folder.Links().Keys)
        {
            compoundFile.AddFile(link, folder.Links()[link].GetStream(), false, FileAttributes.Archive);
        }

        WriteFolderChildren(filePath, folder.Subdirectories());

        foreach (var file in folder.Files().Keys)
        {
            var fileRealtion = filePath + file;
            compoundFile.AddFile(fileRealtion, folder.Files()[file].GetStream(), false, FileAttributes.Archive);
        }
    }

    /// <summary>
    /// Paths are joined by plain concatenation with no separator added, so names must carry their
    /// own, for example "a/" + "b" gives "a/b".
    /// </summary>
    private void WriteFolderChildren(string folder, Dictionary<string, DirectoryNode> children)
    {
        // Three separate passes run over the children, so all their links go in first, then all
        // their files, then the recursion.
        foreach (var fileName in children.Keys)
        {
            var package = children[fileName];
            var filePath = folder + fileName;
            foreach (var link in package.Links().Keys)
            {
                var fileRealtion = filePath + link;
                compoundFile.AddFile(fileRealtion, package.Links()[link].GetStream(), false, FileAttributes.Archive);
            }
        }

        foreach (var fileName in children.Keys)
        {
            var package = children[fileName];
            var filePath = folder + fileName;
            foreach (var file in package.Files().Keys)
            {
                var fileRealtion = filePath + file;
                compoundFile.AddFile(fileRealtion, package.Files()[file].GetStream(), false, FileAttributes.Archive);
            }
        }

        foreach (var fileName in children.Keys)
        {
            var package = children[fileName];
            var filePath = folder + fileName;
            foreach (var pack in package.Subdirectories().Keys)
            {
                var folderRelation = filePath + pack;
                // The recursion receives each grandchild's Subdirectories, not the grandchild node
                // itself, and the concatenated path as its new base.
                WriteFolderChildren(folderRelation, package.Subdirectories()[pack].Subdirectories());
            }
        }
    }

    private void WriteFontTable()
    {
        // An empty but non-null fontNames does not return here and still produces an empty fonts
        // root.
        if (fontNames == null && this.msg.FontInfoList.GetCount() == 0)
        {
            return;
        }

        SaveRFonts(true);
        ResetMediaCounter();

        MemoryStream ms = new MemoryStream();

        xmlWriter = CreateXmlWriter(ms);

        xmlWriter.WriteStartElement(Prefix, "fonts", OpenXmlPackage2006);
        xmlWriter.WriteAttributeString("xmlns", "r", null, OpenXmlPackage2006Relations);
        xmlWriter.WriteAttributeString("xmlns", "m", null, OpenXmlPackageMath);
        xmlWriter.WriteAttributeString("xmlns", "w", null, OpenXmlPackageWord);
        xmlWriter.WriteAttributeString("xmlns", "w10", null, OpenXmlPackageWord10);
        xmlWriter.WriteAttributeString("xmlns", "wne", null, OpenXmlPackageWordNonEncodings);

        HashSet<string> hashStrings = new HashSet<string>();

        if (fontNames != null)
        {
            foreach (string name in fontNames)
            {
                // A requested font with no FontInfo still gets an entry: its name plus a nested
                // font element with an empty name.
                if (!this.msg.FontInfoList.Contains(name))
                {
                    this.xmlWriter.WriteStartElement("font", OpenXmlPackage2006);
                    this.xmlWriter.WriteAttributeString("name", OpenXmlPackage2006, name);
                    this.xmlWriter.WriteStartElement("font", OpenXmlPackage2006);
                    this.xmlWriter.WriteAttributeString("name", OpenXmlPackage2006, string.Empty);
                    this.xmlWriter.WriteEndElement();
                    this.xmlWriter.WriteEndElement();
                    continue;
                }

                // Recording the name lets the second loop skip fonts already written, so listed
                // fonts come out in fontNames order, followed by the rest.
                hashStrings.Add(name);
                FontInfo r = this.msg.FontInfoList.GetFontInfo(name);
                this.WriteFontTable(r);
            }
        }

        foreach (FontInfo r in this.msg.FontInfoList)
        {
            if (hashStrings.Contains(r.FontName))
            {
                continue;
            }

            // Fonts with an empty name are left out of the table.
            if (r.FontName != string.Empty)
            {
                WriteFontTable(r);
            }
        }

        this.xmlWriter.WriteEndElement();
        this.xmlWriter.Flush();

        compoundFile.AddFile(OpenXmlPackage2006, ms, false, FileAttributes.Archive);

        AddStreamsToStorage(CollectFontStreams());
    }

    private void AddStreamsToStorage(Dictionary<string, byte[]> _contents)
    {
        MemoryStream ms = null;

        // A null dictionary returns before any writer or types element is created.
        if (_contents == null)
            return;

        ms = new MemoryStream();
        xmlWriter = CreateXmlWriter(ms);

        xmlWriter.WriteStartElement("types", OpenXmlPackage2006);

        foreach (var extension in _contents.Keys)
        {
            byte[] _content = _contents[extension];
            // Any Prefix inside the key is stripped and the remainder is wrapped in Prefix, so
            // with Prefix "P" the key "Pfont" becomes "PfontP".
            string realPath = Prefix + extension.Replace(Prefix, string.Empty) + Prefix;
            // The property is written before the existence check, so keys that are skipped below
            // still appear in the types XML.
            WriteCustomProperty(ms, extension, Prefix, realPath.Replace(Prefix, string.Empty));
            if (compoundFile.FileExists(realPath.Replace(Prefix, "/")) != -1)
            {
                continue;
            }
            compoundFile.AddFile(realPath, new MemoryStream(_content), false, FileAttributes.Archive);
        }

        xmlWriter.WriteEndElement();
        xmlWriter.Flush();

        compoundFile.AddFile(OpenXmlPackage2006, ms, false, FileAttributes.Archive);
    }
}
