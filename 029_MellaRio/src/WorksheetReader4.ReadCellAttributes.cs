using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

// Rest of WorksheetReader4 (the XML spreadsheet reader), written from its caller ReadCell: the cell attributes left
// after its index, style, merge and formula ones are the cell's link (HRef, its tip HRefScreenTip), kept as a
// hyperlink on the cell (row and column 1-based) in the sheet's hyperlink list the sheet writer writes.
internal partial class WorksheetReader4
{
    private void ReadCellAttributes(XmlReader reader, XlsWorksheet sheet, int row, int column)
    {
        if (!reader.MoveToAttribute("HRef", _workbookNamespaceURI))
            return;

        XlsHyperLink link = ((AppHost)ReservedHandle).CreateHyperLink(sheet.InnerHyperLinks, sheet[row, column]);
        link.Type = HyperLinkType.Url;
        link.Address = reader.Value;

        if (reader.MoveToAttribute("HRefScreenTip", _workbookNamespaceURI))
            link.ScreenTip = reader.Value;

        sheet.InnerHyperLinks.Add(link);
    }
}
