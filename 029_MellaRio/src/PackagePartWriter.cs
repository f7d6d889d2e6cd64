/*
 * Copies one XML part from the source package into an archive, first setting an attribute on
 * matching top-level elements to targetValue. CopyPart loads the part into the document field.
 * UpdateTargetAttributes and WritePart both work on that field, so they depend on CopyPart running
 * first.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

class PackagePartWriter
{
    PackageWriter4 package;
    XmlDocument document;
    string targetValue;

    internal PackagePartWriter(PackageWriter4 package, string targetValue)
    {
        this.package = package;
        this.targetValue = targetValue;
    }

    internal void CopyPart(ArchiveWriter writer, string partName)
    {
        RecordTable6 source = package.PackageState.Source;
        ArchiveEntry entry = source.FindEntry(partName);
        Stream stream = source.GetEntryStream(entry);
        document = XmlHelper2.LoadXmlStream(stream);
        stream.Close();
        UpdateTargetAttributes();
        WritePart(writer, partName);
    }

    void UpdateTargetAttributes()
    {
        // Only direct children of the root are checked, and an element without the attribute gets
        // none added.
        XmlNodeList nodes = document.DocumentElement.ChildNodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            object node = nodes[i];
            if (!(node is XmlElement))
            {
                continue;
            }
            if (((XmlElement)node).LocalName != RecordTableEnumerator.b("", 6))
            {
                continue;
            }
            XmlAttribute attribute = ((XmlElement)node).GetAttributeNode(RecordTableEnumerator.b("", 6));
            if (attribute != null)
            {
                attribute.Value = targetValue;
            }
        }
    }

    void WritePart(ArchiveWriter writer, string partName)
    {
        // The part is serialized to memory first so its size is checked before any archive entry
        // is created.
        MemoryStream stream = new MemoryStream();
        document.Save(stream);
        if (stream.Length >= int.MaxValue)
        {
            throw new CriteriaException(StatusCode.DataTooLarge, RecordTableEnumerator.b("", 2));
        }
        ArchiveEntry entry = writer.AddEntry(partName);
        entry.SetLastModified(DateTime.Now);
        // Save leaves the position at the end, so it is rewound before copying.
        stream.Position = 0;
        byte[] buffer = new byte[1024];
        int count = 0;
        // The do-while also passes the final zero-length read to Write, so 2500 bytes give writes
        // of 1024, 1024, 452 and 0.
        do
        {
            count = stream.Read(buffer, 0, buffer.Length);
            writer.Write(buffer, 0, count);
        }
        while (count > 0);
        writer.Flush();
    }
}
