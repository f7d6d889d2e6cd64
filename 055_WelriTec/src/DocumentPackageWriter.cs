/*
 * Writes a document's parts into the shared archive: a nested folder tree of content streams, a
 * set of byte-array entries with an XML index part, and a font table XML part followed by embedded
 * fonts. The XML writers build markup into a MemoryStream through the shared xmlWriter field,
 * flush it, then add that stream as one archive entry. WriteTree recurses through folders,
 * WriteEntries skips binaries whose derived name already exists, and WriteFontTable writes
 * requested fonts before the rest of the document's font list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;

internal partial class DocumentPackageWriter : IDisposable
{
    /// <summary>
    /// Entry paths are plain concatenations of baseName and the keys, with no separator added, so
    /// keys must carry their own; for example, baseName "word/" with folder key "media/" and file
    /// key "a.png" gives "word/media/a.png". The same key array is walked three times: files first,
    /// then items, then recursion into sub folders.
    /// </summary>
    private void WriteTree(string baseName, Dictionary<string, ContentFolder> dicts)
    {
        string[] imgkeys;
        int j;
        string[] subDicKeys;
        int i;
        string[] keyFileNames;
        int k;
        string filename;
        // Keys are copied into an array once, so all three passes visit folders in the same order.
        string[] keys = new string[dicts.Count];
        dicts.Keys.CopyTo(keys, 0);
        // Add the files of each folder
        for (i = 0; i < keys.Length; i++)
        {
            filename = baseName + keys[i];
            imgkeys = new string[dicts[keys[i]].GetFiles().Count];
            dicts[keys[i]].GetFiles().Keys.CopyTo(imgkeys, 0);
            for (k = 0; k < imgkeys.Length; k++)
            {
                archive.AddFile(filename + imgkeys[k], dicts[keys[i]].GetFiles()[imgkeys[k]].GetStream(), false, FileAttributes.Archive);
            }
        }
        // Add the items of each folder
        for (j = 0; j < keys.Length; j++)
        {
            filename = baseName + keys[j];
            subDicKeys = new string[dicts[keys[j]].GetItems().Count];
            dicts[keys[j]].GetItems().Keys.CopyTo(subDicKeys, 0);
            for (int index = 0; index < subDicKeys.Length; index++)
            {
                archive.AddFile(filename + subDicKeys[index], dicts[keys[j]].GetItems()[subDicKeys[index]].GetStream(), false, FileAttributes.Archive);
            }
        }
        // Create all sub folders
        for (i = 0; i < keys.Length; i++)
        {
            filename = baseName + keys[i];
            keyFileNames = new string[dicts[keys[i]].GetFolders().Count];
            dicts[keys[i]].GetFolders().Keys.CopyTo(keyFileNames, 0);
            for (k = 0; k < keyFileNames.Length; k++)
            {
                // The recursive call gets the sub folder's child folders, not the sub folder
                // itself, so it adds the files and items of those children under the sub folder's
                // path.
                WriteTree(filename + keyFileNames[k], dicts[keys[i]].GetFolders()[keyFileNames[k]].GetFolders());
            }
        }
    }

    private void WriteEntries(Dictionary<string, byte[]> dicts)
    {
        // A null dictionary returns before anything is created, so no index part is added either.
        if (dicts == null)
        {
            return;
        }
        MemoryStream stream = new MemoryStream();
        xmlWriter = CreateWriter(stream);
        xmlWriter.WriteStartElement(BookmarkStart.DecodeText("ۡۢۢڏڑۿۚۥۿاؾ", 8), BookmarkStart.DecodeText("ۡۢۢڏډۿ", 8));
        foreach (string key in dicts.Keys)
        {
            byte[] keyImg = dicts[key];
            // The key has the prefix text removed before the prefix is put back in front, so a key
            // that already holds it does not get it twice.
            string fileName = BookmarkStart.DecodeText("ۡۢۢڏډۿ", 8) + key.Replace(BookmarkStart.DecodeText("ۡۢۢڏډۿ", 8), string.Empty) + BookmarkStart.DecodeText("ۡۡ", 8);
            WriteCustomProperty(stream, key, BookmarkStart.DecodeText("ۡۢۢڏډۿ", 8), fileName.Replace(BookmarkStart.DecodeText("ۡۢۢڏډۿ", 8), string.Empty));
            // IndexOf returns -1 only when no entry has this name, so two keys that map to the
            // same name add just one binary, though both still get an index record.
            if (archive.IndexOf(fileName.Replace(BookmarkStart.DecodeText("ۡۢۢڏډۿ", 8), BookmarkStart.DecodeText("ۡۡ", 8))) == -1)
            {
                archive.AddFile(fileName, new MemoryStream(keyImg), false, FileAttributes.Archive);
            }
        }
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        // The index part is added only after every entry has been written to the stream and
        // flushed.
        archive.AddFile(BookmarkStart.DecodeText("ۡۢۢڏډۿ", 8), stream, false, FileAttributes.Archive);
    }

    private void WriteFontTable()
    {
        List<string> keys;
        MemoryStream stream;

        // Returns without adding a part when no font names were requested and the document's font
        // list is empty.
        if (fontNames == null && document.FontInfoList.GetCount() == 0)
        {
            return;
        }
        PrepareFontTable(true);

        ResetCounter();
        stream = new MemoryStream();
        xmlWriter = CreateWriter(stream);
        xmlWriter.WriteStartElement(BookmarkStart.DecodeText("ھھڏڏۦۡۘ", 6), BookmarkStart.DecodeText("ھھڏڏۦۡۘ", 6), BookmarkStart.DecodeText("ھھڏڏۦۡۘ", 6));
        xmlWriter.WriteAttributeString(BookmarkStart.DecodeText("ھھۤۤۿۼۤ", 6), BookmarkStart.DecodeText("ڎڭۤۤۥھۢۥ", 6), null, BookmarkStart.DecodeText("ڐۦۿۼۡۼۤ", 6));
        xmlWriter.WriteAttributeString(BookmarkStart.DecodeText("ھھۤۤۿۼۤ", 6), BookmarkStart.DecodeText("ھھۤۤۿۼۤ", 6), null, BookmarkStart.DecodeText("ھھۤۤۿۼۤ ھۨڌ", 6));
        xmlWriter.WriteAttributeString(BookmarkStart.DecodeText("ھھۤۤۿۼۤ", 6), BookmarkStart.DecodeText("ڐۦۿۼۡۼۤ", 6), null, BookmarkStart.DecodeText("ھھۤۤۿۼۤ ھۨڌ", 6));
        xmlWriter.WriteAttributeString(BookmarkStart.DecodeText("ھھۤۤۿۼۤ", 6), BookmarkStart.DecodeText("ڎڭۤۤۥھۢۥ", 6), null, BookmarkStart.DecodeText("ھھۤۤۿۼۤ ھۨڌ", 6));
        xmlWriter.WriteAttributeString(BookmarkStart.DecodeText("ھھۤۤۿۼۤ", 6), BookmarkStart.DecodeText("ڎڭۤۤۥھۢۥ", 6), null, BookmarkStart.DecodeText("ھھۤۤۿۼۤ ھۨڌ", 6));
        // Holds the requested names already written as full records, so the second loop does not
        // write them again.
        keys = new List<string>();
        if (fontNames != null)
        {
            foreach (string fontName in fontNames)
            {
                // A requested name missing from the document's font list gets a small element with
                // the name and one fixed child element instead of a full record.
                if (document.FontInfoList.Contains(fontName) == false)
                {
                    xmlWriter.WriteStartElement(BookmarkStart.DecodeText("ھھڏڏۦۡۘ", 6), BookmarkStart.DecodeText("ھھۤۤۿۼۤ", 6));
                    xmlWriter.WriteAttributeString(BookmarkStart.DecodeText("ھھۤۤۿۼۤ", 6), BookmarkStart.DecodeText("ڏڑھڑۿھۤ", 6), fontName);
                    xmlWriter.WriteStartElement(BookmarkStart.DecodeText("ھۤڭۤۼڏۿۤ", 6), BookmarkStart.DecodeText("ھھۤۤۿۼۤ", 6));
                    xmlWriter.WriteAttributeString(BookmarkStart.DecodeText("ھۤڭۤۼڏۿۤ", 6), BookmarkStart.DecodeText("ڏڑھڑۿھۤ", 6), BookmarkStart.DecodeText("ھۤڭۤۼڏۿۤ", 6));
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    continue;
                }
                keys.Add(fontName);
                FontDataReader font = document.FontInfoList.GetFont(fontName);
                WriteRecord(font);
            }
        }
        foreach (FontDataReader font in document.FontInfoList)
        {
            // Fonts with an empty name are never written.
            if (keys.Contains(font.GetName()) || font.GetName() == string.Empty)
            {
                continue;
            }
            WriteRecord(font);
        }
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        archive.AddFile(BookmarkStart.DecodeText("ھھڏڏۦۡۘ", 6), stream, false, FileAttributes.Archive);
        // Embedded fonts are written only after the font table part has been added.
        WriteEmbeddedFonts(GetEmbeddedFonts());
    }
}
