/*
 * Serializes a worksheet's hyperlinks and print settings into XML elements through an XmlWriter.
 * WriteHyperLinks wraps the sheet's links in one container element. For each link that does not
 * point into the workbook, it adds an entry to the sheet's relations collection and writes the
 * generated id. Workbook links are written as a location attribute only. WritePrintSetup calls the
 * print options, page margins, page setup and header/footer writers in that fixed order, so their
 * elements appear in that sequence.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter5
{
	#region Methods

	#region WriteHyperLinks
	private void WriteHyperLinks(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (sheet == null)
			throw new ArgumentNullException("sheet");

        // Null means the sheet has no hyperlink collection; then nothing is written, not even an
        // empty container.
        XlsHyperLinksCollection innerHyperLinks = sheet.InnerHyperLinksOrNull;
		if (innerHyperLinks == null)
			return;

		RelationsCollection rels = sheet.DataHolder.GetRelations();
		int length = innerHyperLinks.Count;
		// An empty collection also writes nothing, so the container element appears only when at
		// least one link exists.
		if (length == 0)
			return;

		writer.WriteStartElement(HyperlinkTagName);

		for (int i = 0; i < length; i++)
		{
			// The cast requires every item to be an XlsHyperLink; any other item type throws
			// InvalidCastException.
			WriteHyperLink(writer, (XlsHyperLink)innerHyperLinks[i], rels);
		}

		writer.WriteEndElement();
	}

	private void WriteHyperLink(XmlWriter writer, XlsHyperLink hyperlink, RelationsCollection rels)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (hyperlink == null)
			throw new ArgumentNullException("hyperlink");

		writer.WriteStartElement(HyperlinkTag);

		// The ref attribute is the range's local address. If Range is not an XlsRange, the `as`
		// cast yields null and the property access throws NullReferenceException.
		WriteStringAttribute(writer, HyperlinkRefAttr, (hyperlink.Range as XlsRange).RangeAddressLocal, string.Empty);

		if (hyperlink.Type != HyperLinkType.Workbook)
		{
			// The id is generated before the relation is added; the same id is later written as
			// the r attribute that links this element to its relation.
			string rId = rels.GenerateRelationId();

			string linkText = hyperlink.Address;
			// File links get FilePathPrefix only when they lack it and contain a colon. For
			// example, "C:\a.xlsx" becomes FilePathPrefix + "C:\a.xlsx", while a relative "a.xlsx"
			// stays unchanged. UNC links always get the prefix.
			if ((hyperlink.Type == HyperLinkType.File && !linkText.StartsWith(FilePathPrefix) && linkText.Contains(":"))
				|| hyperlink.Type == HyperLinkType.Unc)
			{
				linkText = FilePathPrefix + linkText;
			}

			// If UpdateUNCPath returns null, no relation, r id or location attribute is written,
			// but ref, tooltip and display still are.
			linkText = UpdateUNCPath(linkText);

			if (linkText != null)
			{
				NamedFlag rel = new
					NamedFlag(linkText, HyperlinkRelationshipType, true);
				rels.Add(rel);

	            writer.WriteAttributeString("r", HyperlinkIDAttr, null, rId);
				// SubAddress is written as location beside the relationship id, so one element
				// carries both the external target and a position within it.
				WriteStringAttribute(writer, LocationAttr, hyperlink.SubAddress, string.Empty);
			}
		}
		else if (hyperlink.Address != string.Empty)
			WriteStringAttribute(writer, LocationAttr, hyperlink.Address, string.Empty);

		// Tooltip is passed null as its default, while display is passed string.Empty.
		WriteStringAttribute(writer, "tooltip", hyperlink.ScreenTip, null);
		WriteStringAttribute(writer, "display", hyperlink.TextToDisplay, string.Empty);

		writer.WriteEndElement();
	}
	#endregion

	#region WritePrintSetup
	internal static void WritePrintSetup(XmlWriter writer, IPageSetupBase pageSetup, IPageSetupTarget args)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (pageSetup == null)
			throw new ArgumentNullException("pageSetup");

		// The four writers run in this order, which sets the order of their elements in the
		// output.
		WritePrintOptions(writer, pageSetup, args);
		WritePageMargins(writer, pageSetup, args);
		WritePageSetup(writer, pageSetup, args);
		WriteHeaderFooter(writer, pageSetup, args);
	}

	internal static void WritePrintOptions(XmlWriter writer, IPageSetupBase pageSetupBase, IPageSetupTarget args)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (pageSetupBase == null)
			throw new ArgumentNullException("pageSetupBase");

		IPageSetup pageSetup = pageSetupBase as IPageSetup;
		// Gridlines and headings exist only on IPageSetup, so any other page setup base treats
		// both as false.
		bool isPrintGridLines = (pageSetup != null) ? pageSetup.IsPrintGridlines : false;
		bool isPrintHeadings = (pageSetup != null) ? pageSetup.IsPrintHeadings : false;
		bool centerHorizontally = pageSetupBase.CenterHorizontally;
		bool centerVertically = pageSetupBase.CenterVertically;

		// When all four flags are false, no print options element is written at all.
		if (!isPrintGridLines && !isPrintHeadings &&
			!centerHorizontally && !centerVertically)
			return;

		// args.Key() supplies the namespace for the element.
		writer.WriteStartElement(SheetOptions, args.Key());

		WriteAttribute(writer, SheetOptions_GridLines, isPrintGridLines, false);
		WriteAttribute(writer, SheetOptions_Headings, isPrintHeadings, false);
		WriteAttribute(writer, SheetOptions_HCenter, centerHorizontally, false);
		WriteAttribute(writer, SheetOptions_VCenter, centerVertically, false);

		writer.WriteEndElement();
	}

	internal static void WritePageMargins(XmlWriter writer, IPageSetupBase pageSetup, IPageSetupTarget args)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (pageSetup == null)
			throw new ArgumentNullException("pageSetup");
		if (args == null)
			throw new ArgumentNullException("args");

		// The element name, the namespace and each margin attribute name all come from args, so
		// this one method serves different targets. Every margin is passed double.MinValue as its
		// default.
		writer.WriteStartElement(args.Name(), args.Key());

		WriteAttribute(writer, args.Label(), pageSetup.LeftMargin, double.MinValue);
		WriteAttribute(writer, args.Caption(), pageSetup.RightMargin, double.MinValue);
		WriteAttribute(writer, args.Description(), pageSetup.TopMargin, double.MinValue);
		WriteAttribute(writer, args.Prefix(), pageSetup.BottomMargin, double.MinValue);
		WriteAttribute(writer, args.Suffix(), pageSetup.HeaderMarginInch, double.MinValue);
		WriteAttribute(writer, args.Code(), pageSetup.FooterMarginInch, double.MinValue);

		writer.WriteEndElement();
	}

	internal static void WritePageSetup(XmlWriter writer, IPageSetupBase pageSetup, IPageSetupTarget args)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (pageSetup == null)
			throw new ArgumentNullException("pageSetup");

		// Invalid settings skip the whole pageSetup element. A pageSetup that is not an
		// XlsPageSetupBase makes the `as` cast null and throws here.
		if ((pageSetup as XlsPageSetupBase).IsSettingsNotValid)
			return;

		writer.WriteStartElement("pageSetup", args.Key());

		WriteIntAttribute(writer, "paperSize", (int)pageSetup.PaperSize, 1);
		WriteIntAttribute(writer, "scale", pageSetup.Zoom, 100);
		WriteIntAttribute(writer, "firstPageNumber", pageSetup.FirstPageNumber, 1);

		XlsPageSetup xlsPageSetup = pageSetup as XlsPageSetup;
		if (xlsPageSetup != null)
		{
			WriteIntAttribute(writer, "fitToWidth", xlsPageSetup.FitToPagesWide, 1);
			WriteIntAttribute(writer, "fitToHeight", xlsPageSetup.FitToPagesTall, 1);
		}

		// Page order is written as its enum name, with DownThenOver passed as the default.
		WriteStringAttribute(writer, "pageOrder", pageSetup.Order.ToString(), OrderType.DownThenOver.ToString());
		WriteAttribute(writer, "orientation", pageSetup.Orientation, default(PageOrientationType));
		WriteAttribute(writer, "blackAndWhite", pageSetup.BlackAndWhite, false);
		WriteAttribute(writer, "draft", pageSetup.Draft, false);

		string printComments = GetPrintComments(pageSetup.PrintComments);
		WriteStringAttribute(writer, "cellComments", printComments, "none");

		// This attribute is the inverse of AutoFirstPageNumber, so it is true when the first page
		// number is set explicitly.
		WriteAttribute(writer, "useFirstPageNumber", !pageSetup.AutoFirstPageNumber, false);

		string printErrors = GetPrintErrors(pageSetup.PrintErrors);
		WriteStringAttribute(writer, "errors", printErrors, "displayed");

		XlsPageSetupBase pageSetupBase = (XlsPageSetupBase)pageSetup;
		WriteIntAttribute(writer, "horizontalDpi", pageSetupBase.HResolution, 600);
		WriteIntAttribute(writer, "verticalDpi", pageSetupBase.VResolution, 600);

		if (!pageSetupBase.IsSettingsNotValid)
			WriteIntAttribute(writer, "copies", pageSetup.Copies, 1);

		if (xlsPageSetup != null)
		{
			// The relation id is written in the officeDocument relationships namespace, and only
			// when the setup has one.
			string relationId = xlsPageSetup.RelationId;
			if (relationId != null)
				writer.WriteAttributeString("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", relationId);
		}

		writer.WriteEndElement();
	}
	#endregion

	#endregion
}
