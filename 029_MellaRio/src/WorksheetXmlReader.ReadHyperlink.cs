// Written from its caller: the sheet's hyperlinks element (WorksheetXmlReader.ReadPageSetup, which skips each
// hyperlink after this reader) read back as WorksheetXmlWriter5.WriteHyperLink (WorksheetXmlWriter5.WriteHyperLinks) writes them: ref
// the cell range; r:id a relation whose target is the address of a link out of the workbook (the relation used up here,
// as ReadBackgroundImage uses up its own), with location its sub-address; no r:id, a link into the workbook with location
// as its address; tooltip and display. The type follows the writer: a target under FilePathPrefix is a file (a UNC path
// when "\\" follows the prefix), any other target a URL.
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
	private void ReadHyperlink(System.Xml.XmlReader reader, XlsWorksheet worksheet, XlsHyperLinksCollection links, RelationsCollection relations)
	{
		string reference = reader.GetAttribute(WorksheetXmlWriter5.HyperlinkRefAttr);
		if (reference == null)
		{
			return;
		}
		XlsHyperLink link = ((AppHost)worksheet.AppImplementation).CreateHyperLink(links, worksheet[reference]);
		string location = reader.GetAttribute(WorksheetXmlWriter5.LocationAttr);
		string relationId = reader.GetAttribute(WorksheetXmlWriter5.HyperlinkIDAttr, WorksheetXmlWriter5.OfficeDocumentRelation);
		NamedFlag relation = relationId != null ? relations[relationId] : null;
		if (relation != null)
		{
			string address = relation.GetKey();
			if (address.StartsWith(WorksheetXmlWriter5.FilePathPrefix))
			{
				address = address.Substring(WorksheetXmlWriter5.FilePathPrefix.Length);
				link.Type = address.StartsWith(@"\\") ? HyperLinkType.Unc : HyperLinkType.File;
			}
			else
			{
				link.Type = HyperLinkType.Url;
			}
			link.Address = address;
			if (location != null)
			{
				link.SubAddress = location;
			}
			relations.Remove(relationId);
		}
		else
		{
			link.Type = HyperLinkType.Workbook;
			link.Address = location != null ? location : string.Empty;
		}
		string tooltip = reader.GetAttribute("tooltip");
		if (tooltip != null)
		{
			link.ScreenTip = tooltip;
		}
		string display = reader.GetAttribute("display");
		if (display != null)
		{
			link.TextToDisplay = display;
		}
		links.Add(link);
	}
}
