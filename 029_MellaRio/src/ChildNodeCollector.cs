/*
 * Collects the outer XML of each element child of a loaded document's root and stores it, keyed by
 * the root's namespace URI, as the workbook's shape data. Build it around a workbook, directly or
 * through a record index's context, then call SetDocument, which runs the collection at once.
 */
using System.Xml;

internal class ChildNodeCollector
{
    private RecordIndex recordIndex;

    private Workbook2 workbook;

    private string partName;

    private XmlDocument document;

    internal ChildNodeCollector(RecordIndex index, string name)
    {
        recordIndex = index;
        workbook = index.Context;
        partName = name;
    }

    internal ChildNodeCollector(Workbook2 book, string name)
    {
        workbook = book;
        partName = name;
    }

    internal void SetDocument(XmlDocument xmlDocument)
    {
        document = xmlDocument;
        CollectChildren();
    }

    private void CollectChildren()
    {
        XmlElement xmlElement = document.DocumentElement;
        // A document with no root element leaves the workbook's ShapeData as it was.
        if (xmlElement == null)
        {
            return;
        }

        RecordList4 record = new RecordList4();
        record.Key = xmlElement.NamespaceURI;
        foreach (object current in xmlElement.ChildNodes)
        {
            // Text, comment and whitespace nodes are skipped, so only element children become
            // items.
            if (current is XmlElement)
            {
                XmlElement xmlElement2 = (XmlElement)current;
                string outerXml = xmlElement2.OuterXml;
                record.Items.Add(outerXml);
            }
        }

        workbook.ShapeData = record;
    }
}
