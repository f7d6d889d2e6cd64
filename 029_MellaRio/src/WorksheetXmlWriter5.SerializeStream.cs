using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class WorksheetXmlWriter5
{
    // Writes back a part of the workbook element kept as read XML (none for a new workbook).
    private void SerializeStream(XmlWriter writer, Stream stream)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (stream == null || stream.Length == 0)
            return;
        ShapeParser.WriteNodeFromStream(writer, stream);
    }

    // Writes a sheet's conditionalFormatting elements, kept by SerializeStandards under one wrapper element
    // (StreamList, one stream per sheet; null for a sheet without conditional formats).
    private void WriteConditionalFormatting(XmlWriter writer, Stream stream)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (stream == null || stream.Length == 0)
            return;
        stream.Position = 0;
        using (XmlReader reader = XmlReader.Create(stream))
        {
            reader.MoveToContent();
            if (reader.IsEmptyElement)
                return;
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element)
                    writer.WriteNode(reader, false);
                else
                    reader.Read();
            }
        }
    }

    // Copies the dxf elements gathered so far (the stream SerializeStandards made for the sheets before: a root
    // element, a wrapper, then one dxf per conditional format style; null before the first) into the new stream.
    // The kept elements bring their own names; prefix is the one the wrappers were written with.
    private void WriteConditionalFormattingTag(XmlWriter writer, Stream stream, string prefix)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        foreach (XmlNode dxf in ReadKeptDxfs(stream))
            dxf.WriteTo(writer);
    }

    // The styles part's dxfs element from the dxf elements SerializeStandards gathered for all sheets.
    private void SerializeDxfsFromStream(XmlWriter writer, Stream stream)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        List<XmlNode> dxfs = ReadKeptDxfs(stream);
        writer.WriteStartElement(DxfsElement);
        writer.WriteAttributeString(BreakCountAttr, dxfs.Count.ToString());
        foreach (XmlNode dxf in dxfs)
            dxf.WriteTo(writer);
        writer.WriteEndElement();
    }

    private static List<XmlNode> ReadKeptDxfs(Stream stream)
    {
        List<XmlNode> result = new List<XmlNode>();
        if (stream == null || stream.Length == 0)
            return result;
        stream.Position = 0;
        XmlDocument document = new XmlDocument();
        document.Load(stream);
        foreach (XmlNode wrapper in document.DocumentElement.ChildNodes)
        {
            foreach (XmlNode node in wrapper.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                    result.Add(node);
            }
        }
        return result;
    }

    // A sheetId for a sheet that has none yet (a new sheet): one above the highest the workbook's sheets hold.
    private string NewSheetId()
    {
        int max = 0;
        ITabSheets sheets = workbook.TabSheets;
        for (int i = 0, count = sheets.Count; i < count; i++)
        {
            WorksheetPartWriter partWriter = ((XlsWorksheetBase)sheets[i]).DataHolder;
            int id;
            if (partWriter != null && int.TryParse(partWriter.GetVmlRelationId(), out id) && id > max)
                max = id;
        }
        return (max + 1).ToString();
    }
}
