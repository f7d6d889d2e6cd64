/*
 * Writes the page layout, header/footer and master page parts of the style output for the
 * document's sections. ProcessAutomaticStyles walks the sections and, for each one that is first
 * or starts a new page, writes a page layout built from GetSectionSettingsStyle plus header and
 * footer minimum heights, then visits that section's headers and footers. ProcessMasterStyles
 * walks the sections again and writes master pages that point back to those layouts through the
 * same SectionN name and hold the header and footer content. _headerFooterStyleTable is cleared at
 * the start of each pass, so a section with no header or footer of a given type takes the last
 * non-empty one of that type found earlier in the same pass.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Documents.Converters.OpenDocument.Output;

/// <summary>
/// Contains logic for generating page layouts, master pages, headers and footers of the document sections.
/// </summary>
internal partial class DocumentStyleWriter
{
	//headers and footers taken over from previous sections when a section has no own content
	private readonly Hashtable _headerFooterStyleTable = new Hashtable();

	/// <summary>
	/// generates the page layout styles of the sections
	/// </summary>
	private void ProcessAutomaticStyles()
	{
		// The stage matters to ProcessHeaderFooter, which wraps content in its own element only
		// during the master page stage, so here the headers and footers are visited without that
		// wrapper.
		_context.SetWritingStage(OpenDocumentWritingStage.StylesAutomaticStyles);
		// This call and the one after the closing tag form a pair around the whole pass and must
		// stay together.
		_context.SwitchStyleBuffer();
		// Cleared so that headers and footers remembered during ProcessStyles do not carry into
		// this pass.
		_headerFooterStyleTable.Clear();
		_xmlStream.StartTag("");
		Section section = (Section)_context.GetDocument().FirstChild;
		while (section != null)
		{
			// Continuous sections get no layout of their own and share the previous one; this
			// condition must match the one in WriteStyleMasterPage so that each master page names
			// a layout that was written.
			if (section.BreakCode == SectionBreakType.NewPage || section.PreviousSibling == null)
			{
				GeneratePageMasterStyle(section);
				ProcessHeadersFooters(section);
			}
			//goto next section in document
			section = (Section)section.NextSibling;
		}
		_xmlStream.EndTag("");
		_context.SwitchStyleBuffer();
	}

	private void GeneratePageMasterStyle(Section section)
	{
		//write XML
		_xmlStream.StartTag("");
		// The same SectionN name is written by WriteMasterPage, which is how a master page finds
		// its layout.
		_xmlStream.AddAttribute("", GetSectionName(section));
		ProcessPageMaster(section);
		// The header properties are written before the footer properties.
		ProcessHeaderFooterStyle(section, true);
		ProcessHeaderFooterStyle(section, false);
		_xmlStream.EndTag("");
	}

	/// <summary>
	/// Helper method
	/// Generates page layout properties
	/// </summary>
	/// <param name="section"></param>
	private void ProcessPageMaster(Section section)
	{
		_xmlStream.StartTag("");
		WritePageLayoutProperties(section);
		ColumnsWriter columnsWriter = new ColumnsWriter(_context);
		ListStyleCollection columns = columnsWriter.Prepare(section, (WordAttrCollection)section.SectPr);
		// Column settings are written only when the section has more than one column.
		if (columns.Items.Count > 1)
			columnsWriter.Write();

		//write background shape
		if ((_context.GetDocument().BackgroundShape != null) && (_context.GetDocument().ViewSetup.DisplayBackgroundShape))
		{
			// The background shape is written only when the document has one and its view setup
			// displays it.
			PictureBulletWriter shapeWriter = new PictureBulletWriter(_context);
			shapeWriter.Write("", _context.GetDocument().BackgroundShape);
		}
		_xmlStream.EndTag("");
	}

	private void WritePageLayoutProperties(Section section)
	{
		PageLayoutInfo styleData = GetSectionSettingsStyle(section);
		_xmlStream.AddAttribute("", styleData.PrintOrientation);
		_xmlStream.AddAttribute("", styleData.PageWidth);
		_xmlStream.AddAttribute("", styleData.PageHeight);
		_xmlStream.AddAttribute("", styleData.WritingMode);
		_xmlStream.AddAttribute("", styleData.NumberFormat);
		_xmlStream.AddAttribute("", styleData.LayoutGridMode);
		_xmlStream.AddAttribute("", styleData.LayoutGridLines);

		// The page background colour is added only when a colour is set and either background
		// display is on or the view is web layout.
		Color color = _context.GetDocument().Background.Color;
		if (!color.IsEmpty
			&& (_context.GetDocument().ViewSetup.DisplayBackgroundShape || _context.GetDocument().ViewSetup.DocumentViewType == DocumentViewType.WebLayout))
			_xmlStream.AddAttribute("fo:background-color", BookmarkChecker.ToHexString(Color.FromArgb(_context.GetDocument().Background.Color.ToArgb())));

		// The frame carries the margins, borders and spacing collected in GetSectionSettingsStyle.
		styleData.Frame.Write(_xmlStream);
	}

	/// <summary>
	/// Collects the page layout settings of the section.
	/// </summary>
	/// <param name="section"></param>
	private PageLayoutInfo GetSectionSettingsStyle(Section section)
	{
		WordAttrCollection attributes = (WordAttrCollection)section.SectPr.Clone();
		PageLayoutInfo styleData = new PageLayoutInfo();
		// These defaults stay in effect when the section properties have no margins entry under
		// key 2000.
		styleData.Frame.Right.Margin = DefaultRightMarginPoints;
		styleData.Frame.Left.Margin = DefaultMarginPoints;
		styleData.Frame.Top.Margin = DefaultTopMarginPoints;
		styleData.Frame.Bottom.Margin = DefaultBottomMarginPoints;

		if (section.TextDirection == WelriTec.Documents.TextDirection.RightToLeft)
			styleData.WritingMode = "";

		// Each entry is a numeric property key with a value; null values are skipped, and keys not
		// listed below are ignored.
		for (int i = 0; i < attributes.Count; i++)
		{
			int key = attributes.GetKey(i);
			object value = attributes.GetValue(i);
			if (value == null)
				continue;

			switch (key)
			{
				case 1990:
					styleData.Frame.Top.Border = (value as WelriTec.Documents.Borders).Top;
					styleData.Frame.Bottom.Border = (value as WelriTec.Documents.Borders).Bottom;
					styleData.Frame.Left.Border = (value as WelriTec.Documents.Borders).Left;
					styleData.Frame.Right.Border = (value as WelriTec.Documents.Borders).Right;
					break;
				case 2000:
					WelriTec.Documents.MarginsF margins = (WelriTec.Documents.MarginsF)value;
					// Margins are multiplied by 20 to go from points to twips before conversion,
					// so a 72 pt margin becomes 1440 twips.
					styleData.Frame.Top.Margin = BookmarkChecker.ConvertTwips(margins.Top * 20f);
					styleData.Frame.Bottom.Margin = BookmarkChecker.ConvertTwips(margins.Bottom * 20f);
					styleData.Frame.Left.Margin = BookmarkChecker.ConvertTwips(margins.Left * 20f);
					styleData.Frame.Right.Margin = BookmarkChecker.ConvertTwips(margins.Right * 20f);
					break;
				case 2010:
					// Arabic numbering leaves NumberFormat unset, and no other format is written
					// for it.
					if ((PageNumberStyle)value != PageNumberStyle.Arabic)
						styleData.NumberFormat = PatternParser.Get((PageNumberStyle)value);
					break;
				case 2170:
					styleData.LayoutGridLines = value.ToString();
					break;
				case 2210:
					styleData.PrintOrientation = PatternParser.Get((PageOrientation)value);
					break;
				case 2240:
					// True only when the border offset is measured from the page edge; any other
					// value gives false.
					styleData.Frame.OffsetFromPageEdge = (PageBorderOffsetFrom)value == PageBorderOffsetFrom.PageEdge;
					break;
				case 2260:
					styleData.PageWidth = BookmarkChecker.ToMeasureString(value);
					break;
				case 2270:
					styleData.PageHeight = BookmarkChecker.ToMeasureString(value);
					break;
				case 2320:
					styleData.Frame.Top.Spacing = BookmarkChecker.ConvertPoints((float)value);
					break;
				case 2330:
					styleData.Frame.Bottom.SpacingAfter = BookmarkChecker.ConvertPoints((float)value);
					break;
				case 2430:
					string gridMode = value.ToString();
					if (gridMode != null)
					{
						if (gridMode == "")
							styleData.LayoutGridMode = "";
						else if (gridMode == "")
							styleData.LayoutGridMode = "";
					}
					break;
				case 2440:
					if ((WelriTec.Fields.Shape.TextOrientation)value == WelriTec.Fields.Shape.TextOrientation.Downward)
						styleData.TextFlow = "";
					else
						styleData.TextFlow = "";
					break;
				case 2450:
					styleData.LayoutGridDisplay = (bool)value ? "" : "";
					break;
			}
		}

		// WritingMode is settled after the loop because it depends on both the 2440 and 2450
		// entries, which may come in any order; a matching branch here overwrites the
		// right-to-left value set earlier.
		if (styleData.TextFlow == "" && styleData.LayoutGridDisplay == "")
			styleData.WritingMode = "";
		else if (styleData.TextFlow == "")
			styleData.WritingMode = "";
		else if (styleData.LayoutGridDisplay == "")
			styleData.WritingMode = "";
		else if (styleData.LayoutGridDisplay != null || styleData.TextFlow != null)
			styleData.WritingMode = "";

		// NaN means no 2320 entry was found, so the section's header distance is used as the top
		// spacing.
		if (double.IsNaN(styleData.Frame.Top.Spacing))
			styleData.Frame.Top.Spacing = BookmarkChecker.ConvertPoints(section.SectPr.GetHeaderDistance());
		if (double.IsNaN(styleData.Frame.Bottom.Spacing))
			styleData.Frame.Bottom.SpacingAfter = BookmarkChecker.ConvertPoints(section.SectPr.GetFooterDistance());

		// Normalize runs before the grid line count because GetLayoutGridLines reads the frame's
		// padding and border widths.
		styleData.Frame.Normalize(true, true);

		// Only set when a 2170 entry was found; the raw value is replaced by a line count.
		if (styleData.LayoutGridLines != null)
			styleData.LayoutGridLines = GetLayoutGridLines(section.SectPr, styleData);
		return styleData;
	}

	private static string GetLayoutGridLines(SectionPropertiesAccessor sectionProperties, PageLayoutInfo styleData)
	{
		// Usable height is the page height minus top and bottom padding and border widths;
		// dividing by the grid value and truncating gives the line count, so 725 remaining over a
		// grid value of 18 gives 40 lines.
		double height = sectionProperties.GetPageHeight();
		if (styleData.Frame.Top.Padding != null)
			height -= BookmarkChecker.ParseMeasure(styleData.Frame.Top.Padding);
		if (styleData.Frame.Top.BorderWidth != null)
			height -= BookmarkChecker.ParseMeasure(styleData.Frame.Top.BorderWidth);
		if (styleData.Frame.Bottom.Padding != null)
			height -= BookmarkChecker.ParseMeasure(styleData.Frame.Bottom.Padding);
		if (styleData.Frame.Bottom.BorderWidth != null)
			height -= BookmarkChecker.ParseMeasure(styleData.Frame.Bottom.BorderWidth);
		int lines = (int)(height / double.Parse(styleData.LayoutGridLines));
		return lines.ToString();
	}

	private void ProcessHeaderFooterStyle(Section section, bool isHeader)
	{
		// One method writes both the header and the footer properties, chosen by isHeader.
		string elementName = isHeader ? "" : "";
		_xmlStream.StartTag(elementName);
		_xmlStream.StartTag("");
		if (isHeader)
		{
			// Header minimum height is the top margin minus the header distance, so a 72 margin
			// with a 36 distance gives 36.
			string minHeight = BookmarkChecker.ToMeasureString(section.SectPr.GetMargins().Top - section.SectPr.GetHeaderDistance());
			_xmlStream.AddAttribute("", minHeight);
		}
		else
		{
			// The footer minimum height works the same way from the bottom margin and the footer
			// distance.
			string minHeight = BookmarkChecker.ToMeasureString(section.SectPr.GetMargins().Bottom - section.SectPr.GetFooterDistance());
			_xmlStream.AddAttribute("", minHeight);
		}
		_xmlStream.AddAttribute("", "");
		_xmlStream.EndTag("");
		_xmlStream.EndTag(elementName);
	}

	private void ProcessMasterStyles()
	{
		_xmlStream.StartTag("");
		// Cleared so that header and footer inheritance starts again from the first section in
		// this pass.
		_headerFooterStyleTable.Clear();
		Section section = (Section)_context.GetDocument().FirstChild;
		while (section != null)
		{
			GenerateMasterPageStyle(section);
			//goto next section in document
			section = (Section)section.NextSibling;
		}
		// An extra master page named mp1_1 is written from the last section when the context
		// reports that the last paragraph is in a cell; it is skipped like any other if that
		// section is continuous.
		if (_context.IsLastParagraphInCell())
		{
			WriteStyleMasterPage(_context.GetDocument().LastSection, "mp1_1");
		}
		_xmlStream.EndTag("");
	}

	private void GenerateMasterPageStyle(Section section)
	{
		WriteStyleMasterPage(section, null);
	}

	private void WriteStyleMasterPage(Section section, String layout)
	{
		// The same test as in ProcessAutomaticStyles, so master pages are only written for
		// sections that have a page layout.
		if (section.BreakCode != SectionBreakType.NewPage && section.PreviousSibling != null)
			return;

		_context.SetWritingStage(OpenDocumentWritingStage.StylesMasterPage);
		bool first = section.PageSetup.DifferentFirstPageHeaderFooter;
		// A given layout name overrides the generated master page name.
		string masterPageName = layout != null ? layout : StyleNameGenerator.GetMasterPageName(_context, section);
		string firstPageName = string.Format("", _context.GetDocument().Sections.IndexOf(section));
		// With a different first page, the page under masterPageName holds the first-page headers
		// and names firstPageName as its next style, and the page under firstPageName holds the
		// regular headers.
		if (first)
		{
			WriteMasterPage(section, masterPageName, firstPageName, false);
		}
		WriteMasterPage(section, first ? firstPageName : masterPageName, null, true);
	}

	private void WriteMasterPage(Section section, string name, string nextStyleName, bool isMainPage)
	{
		_xmlStream.StartTag("");
		_xmlStream.AddStyleName(name);
		_xmlStream.AddAttribute("", GetSectionName(section));
		_xmlStream.AddAttribute("", nextStyleName);
		if (name != "")
		{
			// The header and footer set holds first-page content when isMainPage is false and
			// odd-page content otherwise.
			ProcessHeaderFooterSet(section, isMainPage);
		}
		_xmlStream.EndTag(""); //</style:master-page>
	}

	private void ProcessHeadersFooters(Section section)
	{
		// The first-page set is visited before the main set, in the same order
		// WriteStyleMasterPage uses.
		if (section.PageSetup.DifferentFirstPageHeaderFooter)
		{
			ProcessHeaderFooterSet(section, false);
		}
		ProcessHeaderFooterSet(section, true);
	}

	private void ProcessHeaderFooterSet(Section section, bool isMainPage)
	{
		// isMainPage picks the odd-page types over the first-page types; the even-page header and
		// footer are added only when odd and even pages differ, in either set.
		ProcessHeaderFooter(section, isMainPage ? HeaderFooterType.HeaderOdd : HeaderFooterType.HeaderFirstPage, "");
		ProcessHeaderFooter(section, isMainPage ? HeaderFooterType.FooterOdd : HeaderFooterType.FooterFirstPage, "");
		if (section.PageSetup.DifferentOddAndEvenPagesHeaderFooter)
		{
			ProcessHeaderFooter(section, HeaderFooterType.HeaderEven, "");
			ProcessHeaderFooter(section, HeaderFooterType.FooterEven, "");
		}
	}

	/// <summary>
	/// Writes the content of a header or footer; inside master pages it is wrapped in its own element.
	/// </summary>
	private void ProcessHeaderFooter(Section section, HeaderFooterType hdftype, string elementName)
	{
		HeaderFooter headerFooter = GetHeaderFooter(section, hdftype);
		// The wrapper element is written only in the master page stage and only when there is
		// content; in other stages the header or footer is only visited.
		bool processingMasterStyles = headerFooter != null
			&& _context.GetWritingStage() == OpenDocumentWritingStage.StylesMasterPage;
		if (processingMasterStyles)
			_xmlStream.StartTag(elementName);
		if (headerFooter != null)
			headerFooter.Accept(_context);
		if (processingMasterStyles)
			_xmlStream.EndTag();
	}

	private string GetSectionName(Section section)
	{
		// Section positions are one-based in the name, so the third section becomes Section3.
		return string.Format("Section{0}", _context.GetDocument().Sections.IndexOf(section) + 1);
	}

	private HeaderFooter GetHeaderFooter(Section section, HeaderFooterType type)
	{
		// An empty or missing header or footer is replaced by the last stored one of that type,
		// which may be null; a non-empty one is stored for later sections.
		HeaderFooter headerFooter = section.HeadersFooters[type];
		if (headerFooter == null || !headerFooter.HasChildElements)
			headerFooter = (HeaderFooter)this._headerFooterStyleTable[type];
		else
			this._headerFooterStyleTable[headerFooter.Type] = headerFooter;
		return headerFooter;
	}
}
