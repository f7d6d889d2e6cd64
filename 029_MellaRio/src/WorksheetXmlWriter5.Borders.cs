// Part of the xlsx writer held by no folder: the borders list of the styles part, written from its caller
// (SerializeXlsRecords takes each XF's border index from it, as it takes the fill indexes from WriteFills) and
// the border writer beside it (WriteBorder).
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter5
{
    // Each XF's borders written once (equal border sets share an index), in the XFs' order; returns the border
    // index of each XF.
    private int[] WriteBorders(XmlWriter xmlWriter)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");

        XfRecordCollection formats = workbook.InnerExtFormats;
        int count = formats.Count;
        int[] borderIndexes = new int[count];
        Dictionary<XlsBordersCollection, int> indexByBorders = new Dictionary<XlsBordersCollection, int>();
        List<XlsBordersCollection> uniqueBorders = new List<XlsBordersCollection>();

        for (int i = 0; i < count; i++)
        {
            XlsBordersCollection borders = new XlsBordersCollection(workbook.AppImplementation, workbook, formats.GetAt(i));
            int index;
            if (!indexByBorders.TryGetValue(borders, out index))
            {
                index = uniqueBorders.Count;
                indexByBorders.Add(borders, index);
                uniqueBorders.Add(borders);
            }
            borderIndexes[i] = index;
        }

        xmlWriter.WriteStartElement(BordersElement);
        xmlWriter.WriteAttributeString("count", uniqueBorders.Count.ToString());
        foreach (XlsBordersCollection borders in uniqueBorders)
            WriteBorder(xmlWriter, borders);
        xmlWriter.WriteEndElement();
        return borderIndexes;
    }
}
