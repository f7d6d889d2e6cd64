/*
 * Copies a tree of part folders into an archive, and builds three XML packages that are added to
 * the same archive. WriteEntries walks a folder and then recurses into its child folders. It
 * builds each document part's path from the names of all its enclosing folders, and records each
 * path's name and kind. It skips any entry the archive already holds or that has no stream. Each
 * package method reassigns the shared namespaceMap and writer fields, writes one root element
 * holding its parts and relations, flushes, and stores the stream as a part.
 */
using System;
using System.IO;

internal partial class DocumentFieldWriter : IDisposable
{
    #region Methods
    /// <summary>
    /// Copies the parts of a folder and of its sub folders into the archive.
    /// </summary>
    /// <param name="container">Folder whose parts are copied.</param>
    /// <param name="prefix">Path of the parent folder.</param>
    private void WriteEntries(PartContainer container, string prefix)
    {
        // Container names are joined with no separator added, so a root named "a/" holding a child
        // "b/" gives the child's parts the prefix "a/b/".
        prefix += container.GetName();
        foreach (DocumentPart part in container.GetDocumentParts().Values)
        {
            string partPath = prefix + part.GetName();
            if (part.GetName().StartsWith("") && !WrittenPartNames().Contains(partPath))
                WrittenPartNames().Add(partPath);

            // Runs before the duplicate and null-stream checks, so parts that are never copied
            // still get their kind recorded.
            RegisterPrefix(partPath, part.GetName());

            // An index of -1 means the path is absent; an existing entry is kept, never
            // overwritten.
            if (archive.IndexOfPart(partPath) != -1)
                continue;

            if (part.GetStream() == null)
                continue;

            // The as cast passes a stream only when it is a MemoryStream; any other stream type
            // arrives as null.
            archive.AddPart(partPath, part.GetStream() as MemoryStream, false, FileAttributes.Archive);
        }

        // Content parts are looked up and stored by their bare name, without the folder prefix.
        foreach (ContentPart contentPart in container.GetContentParts().Values)
        {
            if (archive.IndexOfPart(contentPart.GetName()) != -1)
                continue;

            if (contentPart.GetStream() == null)
                continue;

            if (!IsRegularPart(contentPart.GetName()))
                continue;

            archive.AddPart(contentPart.GetName(), contentPart.GetStream() as MemoryStream, false, FileAttributes.Archive);
        }

        foreach (PartContainer childContainer in container.GetChildContainers().Values)
        {
            // When NestedContainers() is empty, every child folder is skipped.
            if (NestedContainers().Count <= 0)
                continue;

            if (childContainer.GetName() == "" || childContainer.GetName() == "" || childContainer.GetName() == "")
                WriteEntries(childContainer, prefix);
        }
    }

    /// <summary>
    /// Records the kind of a part from its path.
    /// </summary>
    /// <param name="partPath">Full path of the part.</param>
    /// <param name="partName">Name of the part.</param>
    private void RegisterPrefix(string partPath, string partName)
    {
        // The first registration for a path wins; later calls leave its stored kind unchanged.
        if (PartPrefixes().ContainsKey(partPath))
            return;

        // Matching runs on the lowercased path, and the return means at most one kind is stored.
        if (partPath.ToLower().Contains(""))
        {
            PartPrefixes().Add(partPath, "");
            return;
        }

        if (partPath.ToLower().Contains(""))
            PartPrefixes().Add(partPath, "");
    }

    /// <summary>
    /// Checks whether a part is to be copied into the archive.
    /// </summary>
    /// <param name="partName">Name of the part.</param>
    private bool IsRegularPart(string partName)
    {
        if (partName == "")
            return false;
        return true;
    }

    /// <summary>
    /// Writes the header part.
    /// </summary>
    private void WriteHeaderPackage()
    {
        // Overwrites the namespaceMap and writer fields, so package methods must not interleave.
        namespaceMap = document.DocxNameSpace.GetNamespaceMaps()[""];
        MemoryStream headerStream = new MemoryStream();
        writer = CreateXmlWriter((Stream)headerStream);
        writer.StartElementInNamespace("", namespaceMap[""]);
        // Parts, relations and extra parts are written in this order inside the root element.
        WriteBinaryParts(headerStream, HeaderParts());
        WriteRelationEntries(headerStream, HeaderRelations());
        WriteBinaryParts(headerStream, HeaderExtraParts());
        writer.EndElement();
        // Flushing first makes the stream hold the whole XML before the archive takes it.
        writer.Flush();
        archive.AddPart("", (Stream)headerStream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Writes the footer part.
    /// </summary>
    private void WriteFooterPackage()
    {
        // Same sequence as the header package, with the footer's lists.
        namespaceMap = document.DocxNameSpace.GetNamespaceMaps()[""];
        MemoryStream footerStream = new MemoryStream();
        writer = CreateXmlWriter((Stream)footerStream);
        writer.StartElementInNamespace("", namespaceMap[""]);
        WriteBinaryParts(footerStream, FooterParts());
        WriteRelationEntries(footerStream, FooterRelations());
        WriteBinaryParts(footerStream, FooterExtraParts());
        writer.EndElement();
        writer.Flush();
        archive.AddPart("", (Stream)footerStream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Writes the comment part.
    /// </summary>
    private void WriteCommentPackage()
    {
        namespaceMap = document.DocxNameSpace.GetNamespaceMaps()[""];
        MemoryStream commentStream = new MemoryStream();
        writer = CreateXmlWriter((Stream)commentStream);
        writer.StartElementInNamespace("", namespaceMap[""]);
        // The first group comes from EnsureFontEntries; the rest matches the other packages.
        WriteBinaryParts(commentStream, EnsureFontEntries());
        WriteRelationEntries(commentStream, CommentRelations());
        WriteBinaryParts(commentStream, CommentExtraParts());
        writer.EndElement();
        writer.Flush();
        archive.AddPart("", (Stream)commentStream, false, FileAttributes.Archive);
    }
    #endregion
}
