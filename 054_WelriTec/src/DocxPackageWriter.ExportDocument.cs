/*
 * Builds the main document's relationships part and the package-level relationships part, each as
 * XML written into a memory stream and then added to the archive. ExportDocument opens a root
 * element and adds relationships for fixed parts, for optional parts gated by flags, for headers
 * and footers, images, metadata, hyperlinks, custom XML, glossary and macros. Both exports replace
 * the shared writer and tagNames fields, so one must finish before the other starts.
 * WriteDictionaryEntries shares the entryValues cache across calls, so an image with the same
 * content hash is stored in the archive only once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Represents the docx writer.
/// </summary>
internal partial class DocxPackageWriter : IDisposable
{
    #region Methods

    /// <summary>
    /// Writes the main document.
    /// </summary>
    private void ExportDocument()
    {
        // Every BookmarkStart.b call in this method passes the same arguments, so changing this
        // key changes all of them at once.
        int stringKey = 14;
        // tagNames is replaced with this part's namespace table, which the root element below
        // looks up.
        tagNames = document.DocxNameSpace.GetNewRelations()[BookmarkStart.b("", stringKey)];

        // The stream is not disposed here; it is handed to archive.AddEntry at the end of the
        // method.
        MemoryStream docMemoryStream = new MemoryStream();

        // Replaces the shared writer field, so any writer created by an earlier export is no
        // longer referenced by it.
        writer = CreateWriter(docMemoryStream);

        writer.WriteStartElement(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)]);

        // The first three relationships are always written; the rest below depend on flags.
        WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));

        // Each optional relationship takes the next identifier only when written, so enabling or
        // disabling one shifts the identifiers of all later relationships.
        if (GetIsFooterScope())
        {
            WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        }

        if (commentsAdded)
        {
            WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        }

        if (hasStyles)
        {
            WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        }

        if (GetIsFieldUpdating())
        {
            WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        }

        if (GetIsTrackingChanges())
        {
            WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        }

        // Header and footer relationships sit between tracked changes and the skip-empty entry, so
        // moving this call reorders identifiers.
        WriteHeaderFooterParts(docMemoryStream);

        if (GetSkipEmptyFlag())
        {
            WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        }

        if (GetIsNoteScope())
        {
            WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        }

        // Body images and then metadata go through the hash cache, so a duplicate image reuses the
        // first copy's target.
        WriteDictionaryEntries(docMemoryStream, GetBodyImages());
        WriteDictionaryEntries(docMemoryStream, GetMetaMap());

        // Hyperlinks are written only when the flag is set and the dictionary is non-empty.
        if (hasHyperlink && GetAttributesA().Count > 0)
        {
            WriteDictionaryParts(docMemoryStream, GetAttributesA());
        }

        WriteParts(StreamParts);
        WriteDictionaryEntries(docMemoryStream, GetEntryTableA());

        if (document.CustomXMLContainer != null)
        {
            int ok;
            string[] ns;
            string name;
            // The keys are copied to an array first, and each label is then read by key.
            ns = new string[document.CustomXMLContainer.EnsureFiles().Count];
            document.CustomXMLContainer.EnsureFiles().Keys.CopyTo(ns, 0);
            for (ok = 0; ok < ns.Length; ok++)
            {
                name = document.CustomXMLContainer.EnsureFiles()[ns[ok]].Label();
                // Replace removes every occurrence of the text, not only the leading one.
                if (name.StartsWith(BookmarkStart.b("", stringKey)))
                {
                    name = name.Replace(BookmarkStart.b("", stringKey), string.Empty);
                }

                // Labels that contain the checked text are skipped; the rest get a relationship
                // whose target is a fixed prefix followed by the label.
                if (!name.Contains(BookmarkStart.b("", stringKey)))
                {
                    WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey) + name);
                }
            }
        }

        // Only applies when saving as a template; the loop stops at the first key whose lower-case
        // form matches, so at most one glossary relationship is written.
        if (document.IsSaveTemplate && document.GlossaryContainer != null)
        {
            string[] keys = new string[document.GlossaryContainer.EnsureFiles().Count];
            document.GlossaryContainer.EnsureFiles().Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i].ToLower() == BookmarkStart.b("", stringKey))
                {
                    WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                    break;
                }
            }
        }

        // Macros need both flags; a document that contains macros but has them disabled gets no
        // such relationship.
        if (document.IsContainMacro && document.IsMacroEnabled)
        {
            WriteRelationship(docMemoryStream, NextIdentifier(), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        }

        // WriteEndDocument closes the root element opened above, and Flush pushes buffered output
        // into the stream before the archive takes it.
        writer.WriteEndDocument();
        writer.Flush();

        //Writes into new package.
        archive.AddEntry(BookmarkStart.b("", stringKey), docMemoryStream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Writes the package relationships of the images.
    /// </summary>
    private void ExportPackage()
    {
        // Same steps as ExportDocument, but the part holds only the object reference entries.
        int stringKey = 3;
        tagNames = document.DocxNameSpace.GetNewRelations()[BookmarkStart.b("", stringKey)];

        MemoryStream packageMemoryStream = new MemoryStream();

        writer = CreateWriter(packageMemoryStream);

        writer.WriteStartElement(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)]);

        WriteDictionaryEntries(packageMemoryStream, GetObjectRefs());

        writer.WriteEndDocument();
        writer.Flush();

        //Writes into new package.
        archive.AddEntry(BookmarkStart.b("", stringKey), packageMemoryStream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Each dictionary key is used as the relationship identifier and its value as the target, all
    /// with the same relationship type; a null dictionary writes nothing.
    /// </summary>
    private void WriteDictionaryParts(MemoryStream memoryStream, Dictionary<string, string> parts)
    {
        int stringKey = 17;
        if (parts == null)
        {
            return;
        }

        string target = string.Empty;
        foreach (string key in parts.Keys)
        {
            target = parts[key];
            WriteRelationship(memoryStream, key, BookmarkStart.b("", stringKey), target);
        }
    }

    /// <summary>
    /// A null dictionary writes nothing; otherwise each key becomes a relationship identifier and
    /// each image is stored in the archive once per content hash.
    /// </summary>
    private void WriteDictionaryEntries(MemoryStream memoryStream, Dictionary<string, ImageData> images)
    {
        int stringKey = 4;
        if (images == null)
        {
            return;
        }

        // The cache is created lazily and kept across calls, so images shared between the main
        // document and the package reuse one entry.
        if (entryValues == null)
        {
            entryValues = new Dictionary<string, string>();
        }

        string target = string.Empty;
        foreach (string key in images.Keys)
        {
            ImageData image = images[key];
            // A null image still gets a relationship, with a fixed target and no archive entry.
            if (image == null)
            {
                target = BookmarkStart.b("", stringKey);
                WriteRelationship(memoryStream, key, BookmarkStart.b("", stringKey), target.Replace(BookmarkStart.b("", stringKey), ""));
                continue;
            }

            string hash = ImageHash.Compute(image.LoadBytes());
            // A hash seen before reuses its earlier target and adds no new archive entry.
            if (entryValues.ContainsKey(hash))
            {
                target = entryValues[hash];
            }
            else if (image.LoadBytes() != null)
            {
                string prefix = BookmarkStart.b("", stringKey);
                string name = key.Replace(BookmarkStart.b("", stringKey), "");
                // The extension depends only on whether the image is a metafile.
                string extension = image.IsMetafile() ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
                target = prefix + name + extension;
                // The hash is recorded before the entry is added, so later duplicates take the
                // branch above.
                entryValues.Add(hash, target);

                // The entry is added only when IndexOfEntry returns -1, meaning no entry with the
                // adjusted name exists yet.
                if (archive.IndexOfEntry(target.Replace(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey))) == -1)
                {
                    archive.AddEntry(target, new MemoryStream(image.LoadBytes()), false, FileAttributes.Archive);
                }
            }

            WriteRelationship(memoryStream, key, BookmarkStart.b("", stringKey), target.Replace(BookmarkStart.b("", stringKey), ""));
        }
    }

    /// <summary>
    /// Writes the six header and footer kinds in a fixed order: even, first page, then odd, with
    /// the footer before the header in each pair.
    /// </summary>
    private void WriteHeaderFooterParts(MemoryStream memoryStream)
    {
        WriteHeaderFooter(HeaderFooterType.FooterEven, memoryStream);
        WriteHeaderFooter(HeaderFooterType.HeaderEven, memoryStream);
        WriteHeaderFooter(HeaderFooterType.FooterFirstPage, memoryStream);
        WriteHeaderFooter(HeaderFooterType.HeaderFirstPage, memoryStream);
        WriteHeaderFooter(HeaderFooterType.FooterOdd, memoryStream);
        WriteHeaderFooter(HeaderFooterType.HeaderOdd, memoryStream);
    }

    #endregion Methods
}
