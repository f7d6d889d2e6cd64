/*
 * Writes a set of package parts into this.archive. WriteEntries walks a VirtualFolder tree, builds
 * each entry name from the folder path it has gathered so far, and hands a stream to
 * this.archive.ᜁ only when this.archive.ᜆ returns -1 for that name. Each part writer follows the
 * same frame: it looks up namespaceMap by a key, makes a fresh MemoryStream and writer, calls
 * writer.ᜃ, writes the content through helpers, calls writer.ᜁ and writer.ᜅ, and passes the stream
 * to archive.ᜁ under that same key. namespaceMap and writer are fields that each part writer
 * overwrites, so these methods must run one at a time.
 */
using System;
using System.IO;

internal partial class DocumentExporter : IDisposable
{
    private void WriteEntries(VirtualFolder folder, string path)
    {
        // The folder name is added with no separator in between, so any separators must already be
        // in path or Name. For example, path "x/" plus Name "y/" gives names starting with "x/y/".
        path += folder.Name;
        foreach (PackagePart part in folder.Files.Values)
        {
            string name = path + part.ᜂ();
            // The Contains check keeps TrackedNames free of duplicates when the same full name
            // turns up more than once.
            if (part.ᜂ().StartsWith(WelriTec.BookmarkStart.b("", 14)) && !this.TrackedNames().Contains(name))
            {
                this.TrackedNames().Add(name);
            }
            // This runs for every file, even one that is not written below because its name is
            // already known to the archive or its stream is null.
            this.AddNamespaceEntry(name, part.ᜂ());
            // A file is written only when archive.ᜆ returns -1 for its full name and part.ᜆ() is
            // not null, so the first writer of a name wins.
            if (this.archive.ᜆ(name) == -1 && part.ᜆ() != null)
            {
                this.archive.ᜁ(name, part.ᜆ() as MemoryStream, false, FileAttributes.Archive);
            }
        }
        // Entries use their own ᜂ() value as the archive name, not the folder path. They also have
        // to pass IsNotSpecialPart.
        foreach (PackagePart2 entry in folder.Entries.Values)
        {
            if (this.archive.ᜆ(entry.ᜂ()) == -1 && entry.ᜆ() != null && this.IsNotSpecialPart(entry.ᜂ()))
            {
                this.archive.ᜁ(entry.ᜂ(), entry.ᜆ() as MemoryStream, false, FileAttributes.Archive);
            }
        }
        foreach (VirtualFolder subFolder in folder.Folders.Values)
        {
            // Subfolders are visited only when ActiveNames is not empty and the folder name
            // matches. When ActiveNames is empty, the whole subtree is skipped. The gathered path
            // is passed down, so each level's Name builds up in nested entry names.
            if (this.ActiveNames().Count > 0
                && (subFolder.Name == WelriTec.BookmarkStart.b("", 14)
                    || subFolder.Name == WelriTec.BookmarkStart.b("", 14)
                    || subFolder.Name == WelriTec.BookmarkStart.b("", 14)))
            {
                this.WriteEntries(subFolder, path);
            }
        }
    }

    private void AddNamespaceEntry(string name, string partName)
    {
        // The first mapping registered for a name is kept. Later calls with the same name do
        // nothing.
        if (this.Attributes().ContainsKey(name))
        {
            return;
        }
        if (name.ToLower().Contains(WelriTec.BookmarkStart.b("", 2)))
        {
            this.Attributes().Add(name, WelriTec.BookmarkStart.b("", 2));
            // Returning here means each call adds at most one attribute for a name.
            return;
        }
        if (name.ToLower().Contains(WelriTec.BookmarkStart.b("", 2)))
        {
            this.Attributes().Add(name, WelriTec.BookmarkStart.b("", 2));
        }
    }

    private bool IsNotSpecialPart(string name)
    {
        // This is an ordinal comparison against a single value. Every other name counts as
        // writable.
        return name != WelriTec.BookmarkStart.b("", 19);
    }

    private void WriteCorePart()
    {
        // namespaceMap and writer are replaced here, and whatever the previous part left in them
        // is dropped.
        this.namespaceMap = this.document.DocxNameSpace.ᜃ()[WelriTec.BookmarkStart.b("", 1)];
        MemoryStream memoryStream = new MemoryStream();
        this.writer = this.CreateWriter(memoryStream);
        this.writer.ᜃ(WelriTec.BookmarkStart.b("", 1), this.namespaceMap[WelriTec.BookmarkStart.b("", 1)]);
        // These three writes go into the stream in this order, which sets their order in the part.
        this.WriteContentParts(memoryStream, this.Backups());
        this.WriteEntries(memoryStream, this.Variables());
        this.WriteContentParts(memoryStream, this.Fields());
        this.writer.ᜁ();
        this.writer.ᜅ();
        // The stream reaches archive.ᜁ only after both writer calls have run on it.
        this.archive.ᜁ(WelriTec.BookmarkStart.b("", 1), memoryStream, false, FileAttributes.Archive);
    }

    private void WriteFontsPart()
    {
        this.namespaceMap = this.document.DocxNameSpace.ᜃ()[WelriTec.BookmarkStart.b("", 13)];
        MemoryStream memoryStream = new MemoryStream();
        this.writer = this.CreateWriter(memoryStream);
        this.writer.ᜃ(WelriTec.BookmarkStart.b("", 13), this.namespaceMap[WelriTec.BookmarkStart.b("", 13)]);
        this.WriteContentParts(memoryStream, this.Sources());
        this.WriteEntries(memoryStream, this.Replacements());
        this.WriteContentParts(memoryStream, this.Bookmarks());
        this.writer.ᜁ();
        this.writer.ᜅ();
        this.archive.ᜁ(WelriTec.BookmarkStart.b("", 13), memoryStream, false, FileAttributes.Archive);
    }

    private void WriteThemePart2()
    {
        this.namespaceMap = this.document.DocxNameSpace.ᜃ()[WelriTec.BookmarkStart.b("", 17)];
        MemoryStream memoryStream = new MemoryStream();
        this.writer = this.CreateWriter(memoryStream);
        this.writer.ᜃ(WelriTec.BookmarkStart.b("", 17), this.namespaceMap[WelriTec.BookmarkStart.b("", 17)]);
        this.WriteContentParts(memoryStream, this.NamedStates());
        this.WriteEntries(memoryStream, this.Mappings());
        this.WriteContentParts(memoryStream, this.Links());
        this.writer.ᜁ();
        this.writer.ᜅ();
        this.archive.ᜁ(WelriTec.BookmarkStart.b("", 17), memoryStream, false, FileAttributes.Archive);
    }

    private void WriteDocumentParts()
    {
        this.namespaceMap = this.document.DocxNameSpace.ᜃ()[WelriTec.BookmarkStart.b("", 12)];
        MemoryStream memoryStream = new MemoryStream();
        this.writer = this.CreateWriter(memoryStream);
        this.writer.ᜃ(WelriTec.BookmarkStart.b("", 12), this.namespaceMap[WelriTec.BookmarkStart.b("", 12)]);
        // Each property takes its id from NextIdName in call order, so conditional properties
        // shift the ids of those after them. For example, if GetDirty is false and commentsAdded
        // is true, the comments property takes the fourth id.
        this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        if (this.GetDirty())
        {
            this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        }
        if (this.commentsAdded)
        {
            this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        }
        if (this.hasSettings)
        {
            this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        }
        if (this.GetStreaming())
        {
            this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        }
        if (this.GetCompressed())
        {
            this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        }
        // Headers and footers are written after the compressed property and before the exported
        // one, which keeps that place in the sequence.
        this.WriteAllHeadersFooters(memoryStream);
        if (this.GetExported())
        {
            this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        }
        if (this.GetReadOnly())
        {
            this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        }
        this.WriteContentParts(memoryStream, this.Aliases());
        this.WriteContentParts(memoryStream, this.Templates());
        // Keyword entries are written only when hasHyperlink is set and the collection is not
        // empty.
        if (this.hasHyperlink && this.Keywords().Count > 0)
        {
            this.WriteEntries(memoryStream, this.Keywords());
        }
        // This call does not receive memoryStream, unlike the writes around it.
        this.WriteEmbeddedFonts(this.Streams());
        this.WriteContentParts(memoryStream, this.Entries());
        if (this.document.CustomXMLContainer != null)
        {
            // The keys are copied into an array first, and each value is then looked up by its
            // key, so the output follows the collection's key order.
            string[] array = new string[this.document.CustomXMLContainer.ᜃ().Count];
            this.document.CustomXMLContainer.ᜃ().Keys.CopyTo(array, 0);
            for (int num = 0; num < array.Length; num++)
            {
                string text = this.document.CustomXMLContainer.ᜃ()[array[num]].ᜂ();
                if (text.StartsWith(WelriTec.BookmarkStart.b("", 12)))
                {
                    // Replace removes every occurrence of the string, not only the leading one. A
                    // value that starts with it and contains it again later loses both.
                    text = text.Replace(WelriTec.BookmarkStart.b("", 12), string.Empty);
                }
                // Items whose text still contains the string after that step are skipped. The rest
                // are written with the string prefixed to the text.
                if (!text.Contains(WelriTec.BookmarkStart.b("", 12)))
                {
                    this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12) + text);
                }
            }
        }
        if (this.document.IsSaveTemplate && this.document.GlossaryContainer != null)
        {
            string[] array2 = new string[this.document.GlossaryContainer.ᜃ().Count];
            this.document.GlossaryContainer.ᜃ().Keys.CopyTo(array2, 0);
            // The loop stops at the first key whose lowercase form matches, so at most one
            // property is written even when several keys differ only in case.
            for (int i = 0; i < array2.Length; i++)
            {
                if (array2[i].ToLower() == WelriTec.BookmarkStart.b("", 12))
                {
                    this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
                    break;
                }
            }
        }
        // The macro property needs both flags. A document that contains macros but has them
        // disabled gets no entry.
        if (this.document.IsContainMacro && this.document.IsMacroEnabled)
        {
            this.WriteSanitizedProperty(memoryStream, this.NextIdName(), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        }
        this.writer.ᜁ();
        this.writer.ᜅ();
        this.archive.ᜁ(WelriTec.BookmarkStart.b("", 12), memoryStream, false, FileAttributes.Archive);
    }

    private void WriteWebSettingsPart()
    {
        this.namespaceMap = this.document.DocxNameSpace.ᜃ()[WelriTec.BookmarkStart.b("", 14)];
        MemoryStream memoryStream = new MemoryStream();
        this.writer = this.CreateWriter(memoryStream);
        this.writer.ᜃ(WelriTec.BookmarkStart.b("", 14), this.namespaceMap[WelriTec.BookmarkStart.b("", 14)]);
        // This part has a single content write, with no entries pass in between.
        this.WriteContentParts(memoryStream, this.Sections());
        this.writer.ᜁ();
        this.writer.ᜅ();
        this.archive.ᜁ(WelriTec.BookmarkStart.b("", 14), memoryStream, false, FileAttributes.Archive);
    }
}
