/*
 * Builds XML parts and adds them, with streams from a virtual folder tree, as entries of
 * `archive`. Each part writer replaces the shared `namespaceMap` and `writer` fields, opens one
 * root element on a new `MemoryStream`, and writes header, entries and trailer into it. It then
 * closes the root, flushes and adds the stream to the archive, so these calls must finish before
 * the next part reassigns `writer`. `WriteNodeEntries` walks folders recursively and adds file and
 * link streams whose paths the archive does not yet hold.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Reporting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Builds each file path by joining prefix, folder name and label with no separator, so prefix
    /// "x", name "y" and label "z" give "xyz". Subfolders receive this extended prefix.
    /// </summary>
    private void WriteNodeEntries(VirtualFolder folder, string prefix)
    {
        // The string parameter is a local copy, so appending here leaves the caller's prefix
        // unchanged for its other subfolders.
        prefix += folder.Name();

        foreach (StreamHolder item in folder.Files().Values)
        {
            string path = prefix + item.Label();
            // The Contains check keeps a path from appearing twice in the written-paths collection
            // across repeated walks.
            if (item.Label().StartsWith(spr3771.ltkg) && !GetWrittenPaths().Contains(path))
            {
                GetWrittenPaths().Add(path);
            }

            // Every file is registered, including files that are skipped below because the archive
            // already has them or their stream is null.
            RegisterEntry(path, item.Label());

            // IndexOfEntry returning -1 means the path is absent, so the first stream added under
            // a path is the one kept.
            if (archive.IndexOfEntry(path) == -1 && item.BaseStream() != null)
            {
                archive.AddEntry(path, (item.BaseStream() as MemoryStream), false, FileAttributes.Archive);
            }
        }
        // Link entries are keyed by their bare label, without the folder prefix that file entries
        // get.
        foreach (var customData in folder.Links().Values)
        {
            if (archive.IndexOfEntry(customData.Label()) != -1)
            {
                continue;
            }
            if (customData.BaseStream() == null)
            {
                continue;
            }
            if (IsNotReservedName(customData.Label()))
            {
                archive.AddEntry(customData.Label(), (customData.BaseStream() as MemoryStream), false, FileAttributes.Archive);
            }
        }
        // Recursion happens only while the included-folders collection is non-empty. Because the
        // check runs for every subfolder, an empty collection stops the whole descent below this
        // level.
        foreach (VirtualFolder item in folder.Folders().Values)
        {
            if (GetIncludedFolders().Count <= 0)
            {
                continue;
            }
            if (item.Name() == spr3771.ltkg || item.Name() == spr3771.ltkg || item.Name() == spr3771.ltkg)
            {
                WriteNodeEntries(item, prefix);
            }
        }
    }

    /// <summary>
    /// Only the first mapping for a path is kept. A path matching neither substring test gets no
    /// entry. The path is lowercased before testing.
    /// </summary>
    private void RegisterEntry(string path, string name)
    {
        if (GetEntryMap().ContainsKey(path))
        {
            return;
        }
        if (path.ToLower().Contains(spr3771.ltkg))
        {
            GetEntryMap().Add(path, spr3771.ltkg);
        }
        else if (path.ToLower().Contains(spr3771.ltkg))
        {
            GetEntryMap().Add(path, spr3771.ltkg);
        }
    }

    /// <summary>
    /// Returns false only for an exact, case-sensitive match with the reserved label.
    /// </summary>
    private bool IsNotReservedName(string val)
    {
        if (val == spr3771.ltkg)
        {
            return false;
        }
        return true;
    }

    private void WriteSettingsPart()
    {
        // The shared namespace map is replaced for each part, so the root element below resolves
        // its namespace from this part's set.
        namespaceMap = document.DocxNameSpace.GetNamespaceSets()[spr3771.ltkg];

        var stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.WriteStartElement(spr3771.ltkg, namespaceMap[spr3771.ltkg]);
        // Header, main entries and trailer are written in this order inside the single root
        // element.
        WriteDictionaryEntries(stream, GetSettingsHeader());
        WriteEntries(stream, GetSettingsEntries());
        WriteDictionaryEntries(stream, GetSettingsTrailer());

        // Closing the root and flushing before AddEntry makes the stream hold the complete XML
        // when the archive takes it.
        writer.WriteEndElement();
        writer.Flush();

        archive.AddEntry(spr3771.ltkg, stream, false, FileAttributes.Archive);
    }

    private void WriteStylesPart()
    {
        namespaceMap = document.DocxNameSpace.GetNamespaceSets()[spr3771.ltkg];

        // The fresh stream and writer keep this part's output separate from the part written
        // before it.
        var stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.WriteStartElement(spr3771.ltkg, namespaceMap[spr3771.ltkg]);
        WriteDictionaryEntries(stream, GetStylesHeader());
        WriteEntries(stream, GetStylesEntries());
        WriteDictionaryEntries(stream, GetStylesTrailer());

        writer.WriteEndElement();
        writer.Flush();

        archive.AddEntry(spr3771.ltkg, stream, false, FileAttributes.Archive);
    }

    private void WriteFontTablePart()
    {
        namespaceMap = document.DocxNameSpace.GetNamespaceSets()[spr3771.ltkg];

        // Uses the same three-stage layout as the settings and styles parts.
        var stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.WriteStartElement(spr3771.ltkg, namespaceMap[spr3771.ltkg]);
        WriteDictionaryEntries(stream, GetFontTableHeader());
        WriteEntries(stream, GetFontTableEntries());
        WriteDictionaryEntries(stream, GetFontTableTrailer());
        writer.WriteEndElement();
        writer.Flush();

        archive.AddEntry(spr3771.ltkg, stream, false, FileAttributes.Archive);
    }

    private void WriteDocumentBody()
    {
        namespaceMap = document.DocxNameSpace.GetNamespaceSets()[spr3771.ltkg];

        var stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.WriteStartElement(spr3771.ltkg, namespaceMap[spr3771.ltkg]);
        // Each element takes the next identifier in write order. Conditional elements below
        // consume one only when written, so later identifiers shift with the document's flags.
        WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);
        WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);
        WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);

        if (HasLeadingSetting())
        {
            WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);
        }

        if (commentsAdded)
        {
            WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);
        }

        if (hasStyles)
        {
            WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);
        }

        if (HasDocumentSetting())
        {
            WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);
        }

        if (HasLayoutSetting())
        {
            WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);
        }

        // Header and footer elements go between the layout element and the compatibility element.
        WriteAllHeaderFooters(stream);

        if (HasCompatibilitySetting())
        {
            WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);
        }

        if (HasExtraSetting())
        {
            WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);
        }

        WriteDictionaryEntries(stream, GetBodyEntries());
        WriteDictionaryEntries(stream, GetBodyExtras());

        // Hyperlink entries are written only when the flag is set and the collection is non-empty.
        if (hasHyperlink && GetHyperlinkEntries().Count > 0)
        {
            WriteEntries(stream, GetHyperlinkEntries());
        }

        WriteEntries(GetPendingEntries());
        WriteDictionaryEntries(stream, GetTrailingEntries());

        #region Custom Xml

        if (document.CustomXMLContainer != null)
        {
            // The keys are copied into an array first, and each file is then looked up by its key.
            var files = new string[document.CustomXMLContainer.Files().Count];
            document.CustomXMLContainer.Files().Keys.CopyTo(files, 0);
            for (var i = 0; i < files.Length; i++)
            {
                var file = document.CustomXMLContainer.Files()[files[i]].Label();
                // Replace removes every occurrence of the substring, not only the leading one.
                // Labels containing the second substring are skipped.
                var id = file.StartsWith(spr3771.ltkg) ? file.Replace(spr3771.ltkg, string.Empty) : file;
                if (!id.Contains(spr3771.ltkg))
                {
                    WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg + id);
                }
            }
        }
        #endregion

        #region Glossary

        // Written only when saving as a template. The break stops after the first matching key, so
        // at most one glossary element is added.
        if (document.IsSaveTemplate && document.GlossaryContainer != null)
        {
            var files = new string[document.GlossaryContainer.Files().Count];
            document.GlossaryContainer.Files().Keys.CopyTo(files, 0);
            foreach (var item in files)
            {
                if (item.ToLower() == spr3771.ltkg)
                {
                    WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);
                    break;
                }
            }
        }
        #endregion

        // A macro element needs both flags: the document contains macros and they are enabled.
        if (document.IsContainMacro)
        {
            if (document.IsMacroEnabled)
            {
                WriteXmlElement(stream, NextIdentifier(), spr3771.ltkg, spr3771.ltkg);
            }
        }

        writer.WriteEndElement();
        writer.Flush();

        archive.AddEntry(spr3771.ltkg, stream, false, FileAttributes.Archive);
    }

    private void WriteWebSettingsPart()
    {
        // Unlike the other parts, web settings have no header or trailer stage, only one set of
        // entries.
        namespaceMap = document.DocxNameSpace.GetNamespaceSets()[spr3771.ltkg];

        var stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.WriteStartElement(spr3771.ltkg, namespaceMap[spr3771.ltkg]);
        WriteDictionaryEntries(stream, GetWebSettingsEntries());
        writer.WriteEndElement();
        writer.Flush();

        archive.AddEntry(spr3771.ltkg, stream, false, FileAttributes.Archive);
    }
}
