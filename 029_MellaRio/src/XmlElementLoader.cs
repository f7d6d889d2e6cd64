/*
 * Registers a named element record on the workbook, then reads one element from the XML to clear
 * its visibility and enabled flags.
 */
using System.Xml;

internal class XmlElementLoader
{
    private Context context;
    private WorkbookContext workbook;
    private string name;
    private XmlDocument document;

    internal XmlElementLoader(Context context, string name)
    {
        this.context = context;
        this.workbook = context.Workbook;
        this.name = name;
    }

    internal void LoadDocument(XmlDocument document)
    {
        this.document = document;
        this.LoadElement();
    }

    private void LoadElement()
    {
        ElementRecord record = new ElementRecord();
        record.Name = this.name;
        // The record is added before parsing, so it stays registered with its default flags even
        // when the document is skipped below.
        this.workbook.GetElementList().AddElement(record);

        XmlNodeList nodes = this.document.GetElementsByTagName(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0));
        // A document with no matching element, or with more than one, is ignored.
        if (nodes == null || nodes.Count != 1)
        {
            return;
        }

        XmlElement element = (XmlElement)nodes[0];
        string firstValue = ValueConverter4.GetAttributeValue(element, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0));
        // Only an exact match clears the flag. Any other value leaves it unchanged.
        if (firstValue == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
        {
            record.IsVisible = false;
        }

        string secondValue = ValueConverter4.GetAttributeValue(element, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0));
        if (secondValue == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0))
        {
            record.IsEnabled = false;
        }
    }
}
