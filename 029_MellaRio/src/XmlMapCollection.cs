// Written from its callers (for Workbook2.AddChart, RecordXmlReader, SheetXmlWriter11, SpreadsheetWriter2
// and PackageWriter2): the workbook's XML maps (the xmlMaps part: its raw schema elements, the maps' ConditionalFormatInfo
// records, two root attributes), held by WorkbookContext under the four names its callers give it (GetFilters,
// GetConditionalFormats, rhy, Elements). SheetXmlWriter11/PackageWriter2/DataWriter name its type ElementNode, a name the
// rich-text writers (SheetXmlWriter2.x, SheetXmlWriter3.3) also use for another thing, so it is written here under its own name.
using System.Collections;

internal class XmlMapCollection
{
    private ArrayList maps = new ArrayList();

    // The schema elements as raw XML (RecordXmlReader keeps each one's outer XML; SheetXmlWriter11 writes them back raw).
    internal ArrayList ExtensionXml = new ArrayList();

    // The first root attribute (RecordXmlReader reads it, SheetXmlWriter11 writes it back; Workbook2/SpreadsheetWriter2 clear it).
    internal string Name;

    // The second root attribute (RecordXmlReader reads it, SheetXmlWriter11 writes it back).
    internal string Range;

    // Workbook2.AddChart's name for the schema list.
    internal ArrayList Priorities => ExtensionXml;

    // SheetXmlWriter11's names for the same members.
    internal ArrayList aqdc => ExtensionXml;

    internal string aqde
    {
        get { return Name; }
        set { Name = value; }
    }

    internal string aqdd
    {
        get { return Range; }
        set { Range = value; }
    }

    internal int Count => maps.Count;

    internal void Add(ConditionalFormatInfo info)
    {
        maps.Add(info);
    }

    internal void AddCondition(ConditionalFormatInfo info)
    {
        maps.Add(info);
    }

    internal ConditionalFormatInfo aqdf(int index)
    {
        return (ConditionalFormatInfo)maps[index];
    }
}

internal partial class WorkbookContext
{
    private XmlMapCollection xmlMaps;

    internal XmlMapCollection GetConditionalFormats()
    {
        if (xmlMaps == null)
        {
            xmlMaps = new XmlMapCollection();
        }
        return xmlMaps;
    }

    internal XmlMapCollection GetFilters() => GetConditionalFormats();

    internal XmlMapCollection rhy() => GetConditionalFormats();

    internal XmlMapCollection Elements() => GetConditionalFormats();
}
