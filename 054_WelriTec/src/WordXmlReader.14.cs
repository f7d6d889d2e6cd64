/*
 * Reads section and note settings from the attributes of the current XML element and stores them
 * on a SectionFormat or on the document's note options. Each method first picks its target format.
 * When inHeading is set, that is the revised format from the section's SectPr format revision;
 * otherwise it is SectPr itself. Attribute strings are compared with fixed values and mapped to
 * enum settings, and most unmatched or absent values leave the current setting as it is. The
 * methods read attributes only and never advance the reader.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class WordXmlReader : IDisposable
{
	/// <summary>
	/// Reads the note restart setting from w:start and returns at once when it is missing or empty.
	/// With inSection the target is document.LastSection's format; without it, the document-wide
	/// options are the target. isFootnote picks footnote or endnote options.
	/// </summary>
	private void ReadNoteOptions(XmlReader reader, bool isFootnote, bool inSection)
	{
		string restart = reader.GetAttribute("w:start", namespaceUris["w:start"]);
		if (string.IsNullOrEmpty(restart))
		{
			return;
		}
		// This stays null outside a section, and every later use of it sits behind an inSection
		// check.
		SectionFormat sectionFormat = null;
		if (inSection)
		{
			if (inHeading)
			{
				sectionFormat = document.LastSection.SectPr.FormatRevision.GetRevisedFormat() as SectionFormat;
			}
			else
			{
				sectionFormat = document.LastSection.SectPr;
			}
		}
		if (restart == "")
		{
			if (inSection)
			{
				sectionFormat.GetFootnoteOptions().SetRestartRule(FootnoteRestartRule.RestartPage);
			}
			else
			{
				document.FootnoteOptions.SetRestartRule(FootnoteRestartRule.RestartPage);
			}
			return;
		}
		FootnoteRestartRule rule;
		if (restart == "")
		{
			rule = FootnoteRestartRule.RestartSection;
		}
		else if (restart == "")
		{
			rule = FootnoteRestartRule.DoNotRestart;
		}
		else
		{
			// A value matching no known rule leaves both the footnote and the endnote options
			// unchanged.
			return;
		}
		if (isFootnote)
		{
			if (inSection)
			{
				sectionFormat.GetFootnoteOptions().SetRestartRule(rule);
			}
			else
			{
				document.FootnoteOptions.SetRestartRule(rule);
			}
		}
		else if (inSection)
		{
			sectionFormat.GetEndnoteOptions().SetRestartRule(rule);
		}
		else
		{
			document.EndnoteOptions.SetRestartRule(rule);
		}
	}

	/// <summary>
	/// Takes the number style from w:start and the starting page number from w:val, and writes both
	/// to the chosen section format.
	/// </summary>
	private void ReadPageNumbering(XmlReader reader, Section section)
	{
		SectionFormat sectionFormat;
		if (inHeading)
		{
			sectionFormat = section.SectPr.FormatRevision.GetRevisedFormat() as SectionFormat;
		}
		else
		{
			sectionFormat = section.SectPr;
		}
		string format = reader.GetAttribute("w:start", namespaceUris["w:start"]);
		// A value matching none of the listed styles leaves the page number style as it was.
		if (format != null && format != string.Empty)
		{
			if (format == "")
			{
				sectionFormat.SetPageNumberStyle(PageNumberStyle.Arabic);
			}
			else if (format == "w:lowerRoman")
			{
				sectionFormat.SetPageNumberStyle(PageNumberStyle.RomanLower);
			}
			else if (format == "w:upperRoman")
			{
				sectionFormat.SetPageNumberStyle(PageNumberStyle.RomanUpper);
			}
			else if (format == "")
			{
				sectionFormat.SetPageNumberStyle(PageNumberStyle.LetterLower);
			}
			else if (format == "w:numLetter")
			{
				sectionFormat.SetPageNumberStyle(PageNumberStyle.LetterUpper);
			}
		}
		string start = reader.GetAttribute("w:val", namespaceUris["w:val"]);
		// Any non-empty start value turns on page-number restarting before the number is set.
		// int.Parse here uses the current culture and throws FormatException on non-numeric text.
		if (start != null && start != string.Empty)
		{
			sectionFormat.SetRestartPageNumbering(true);
			sectionFormat.SetPageStartingNumber(int.Parse(start));
		}
	}

	/// <summary>
	/// Uses owner as a Section through an as-cast, then maps w:val to a text direction on the
	/// chosen format. A missing or empty value changes nothing.
	/// </summary>
	private void ReadTextDirection(XmlReader reader, IDocumentObject owner)
	{
		string value = reader.GetAttribute("w:val", namespaceUris["w:val"]);
		if (string.IsNullOrEmpty(value))
		{
			return;
		}
		Section section = owner as Section;
		SectionFormat sectionFormat;
		if (inHeading)
		{
			sectionFormat = section.SectPr.FormatRevision.GetRevisedFormat() as SectionFormat;
		}
		else
		{
			sectionFormat = section.SectPr;
		}
		switch (value)
		{
		case "w:lrTb":
			sectionFormat.SetTextDirection(TextDirection.LeftToRight);
			break;
		case "w:tbRl":
			sectionFormat.SetTextDirection(TextDirection.TopToBottomRotated);
			break;
		case "w:btLr":
			sectionFormat.SetTextDirection(TextDirection.RightToLeft);
			break;
		case "w:lrTbV":
			sectionFormat.SetTextDirection(TextDirection.RightToLeftRotated);
			break;
		case "w:tbRlV":
			sectionFormat.SetTextDirection(TextDirection.LeftToRightRotated);
			break;
		// Any non-empty value not listed above, including unknown ones, sets TopToBottom, so this
		// setting is never left unchanged once a value is present.
		default:
			sectionFormat.SetTextDirection(TextDirection.TopToBottom);
			break;
		}
	}

	private void ReadLineNumbering(XmlReader reader, Section section)
	{
		PageSetup pageSetup = section.PageSetup;
		// Line numbering is switched on before any attribute is read, so the element's presence
		// alone enables it, even with no attributes.
		pageSetup.HasLineNumbering = true;
		SectionFormat sectionFormat;
		if (inHeading)
		{
			sectionFormat = section.SectPr.FormatRevision.GetRevisedFormat() as SectionFormat;
		}
		else
		{
			sectionFormat = section.SectPr;
		}
		string value = reader.GetAttribute("w:countBy", namespaceUris["w:countBy"]);
		if (value != null)
		{
			// Parsed with the invariant culture, so digit handling does not depend on the
			// machine's locale.
			sectionFormat.SetLineNumberingStep(int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
		}
		value = reader.GetAttribute("w:start", namespaceUris["w:start"]);
		if (value != null)
		{
			// The stored start value is one more than the attribute, so w:start="0" gives a start
			// value of 1.
			sectionFormat.SetLineNumberingStartValue(int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture) + 1);
		}
		float distance = ReadTwipsAttribute(reader, "w:distance", namespaceUris["w:distance"]);
		// float.MaxValue is the helper's marker for an absent value, so the distance is only set
		// when the attribute was readable.
		if (distance != float.MaxValue)
		{
			sectionFormat.SetLineNumberingDistance(distance);
		}
		value = reader.GetAttribute("w:restart", namespaceUris["w:restart"]);
		// Without w:restart the restart mode keeps its earlier value.
		if (value == null)
		{
			return;
		}
		if (value == "")
		{
			sectionFormat.SetLineNumberingRestartMode(LineNumberingRestartMode.RestartPage);
		}
		else if (value == "")
		{
			sectionFormat.SetLineNumberingRestartMode(LineNumberingRestartMode.RestartSection);
		}
		else if (value == "")
		{
			sectionFormat.SetLineNumberingRestartMode(LineNumberingRestartMode.Continuous);
		}
	}

	private void ReadPageAlignment(XmlReader reader, Section section)
	{
		SectionFormat sectionFormat;
		if (inHeading)
		{
			sectionFormat = section.SectPr.FormatRevision.GetRevisedFormat() as SectionFormat;
		}
		else
		{
			sectionFormat = section.SectPr;
		}
		// A missing attribute leaves the vertical alignment untouched, and so does a value
		// matching no listed case.
		string value = reader.GetAttribute("", namespaceUris[""]);
		if (value == null)
		{
			return;
		}
		if (value == "")
		{
			sectionFormat.SetVerticalAlignment(PageAlignment.Top);
		}
		else if (value == "")
		{
			sectionFormat.SetVerticalAlignment(PageAlignment.Middle);
		}
		else if (value == "")
		{
			sectionFormat.SetVerticalAlignment(PageAlignment.Justified);
		}
		else if (value == "")
		{
			sectionFormat.SetVerticalAlignment(PageAlignment.Bottom);
		}
	}

	private void ReadDocumentGrid(XmlReader reader, Section section)
	{
		// The whole grid element is skipped unless w:linePitch is present, so the grid type and
		// char spacing are never set without a line pitch.
		float linePitch = ReadTwipsAttribute(reader, "w:linePitch", namespaceUris["w:linePitch"]);
		if (linePitch == float.MaxValue)
		{
			return;
		}
		SectionFormat sectionFormat;
		if (inHeading)
		{
			sectionFormat = section.SectPr.FormatRevision.GetRevisedFormat() as SectionFormat;
		}
		else
		{
			sectionFormat = section.SectPr;
		}
		sectionFormat.SetGridLinePitch(linePitch);
		// A missing or unlisted w:type leaves the grid type unchanged.
		string type = reader.GetAttribute("w:type", namespaceUris["w:type"]);
		if (type == "w:lines")
		{
			sectionFormat.SetGridType(GridPitchType.LinesOnly);
		}
		else if (type == "w:linesAndChars")
		{
			sectionFormat.SetGridType(GridPitchType.CharsAndLine);
		}
		else if (type == "w:snapToChars")
		{
			sectionFormat.SetGridType(GridPitchType.SnapToChars);
		}
		float spacing = ReadTwipsAttribute(reader, "w:linePitch", namespaceUris["w:linePitch"]);
		if (spacing != float.MaxValue)
		{
			// The twips value is scaled by 20 and rounded to an int, so 13.05 becomes 261.
			sectionFormat.SetGridCharSpace((int)Math.Round(spacing * 20f));
		}
	}

	private void ReadPageBorders(XmlReader reader, Section section)
	{
		SectionFormat sectionFormat;
		if (inHeading)
		{
			sectionFormat = section.SectPr.FormatRevision.GetRevisedFormat() as SectionFormat;
		}
		else
		{
			sectionFormat = section.SectPr;
		}
		string offsetFrom = reader.GetAttribute("w:offsetFrom", namespaceUris["w:offsetFrom"]);
		if (offsetFrom != null)
		{
			// Only w:page selects the page edge; any other present value measures from the text.
			sectionFormat.SetBorderOffsetFrom(offsetFrom == "w:page" ? PageBorderOffsetFrom.PageEdge : PageBorderOffsetFrom.Text);
		}
		string display = reader.GetAttribute("w:display", namespaceUris["w:display"]);
		if (display != null)
		{
			// A present but unrecognized display value falls back to all pages.
			if (display == "w:firstPage")
			{
				sectionFormat.SetBorderApplyType(PageBordersApplyType.FirstPage);
			}
			else if (display == "w:allExceptFirstPage")
			{
				sectionFormat.SetBorderApplyType(PageBordersApplyType.AllExceptFirstPage);
			}
			else
			{
				sectionFormat.SetBorderApplyType(PageBordersApplyType.AllPages);
			}
		}
		string zOrder = reader.GetAttribute("w:zOrder", namespaceUris["w:zOrder"]);
		// Only w:back changes this flag, setting borders behind the text; any other value keeps
		// the current setting.
		if (zOrder != null && zOrder == "w:back")
		{
			sectionFormat.SetBordersInFront(false);
		}
		// After the page-level border options are set, the same reader and section go to
		// ReadObjectBorders.
		ReadObjectBorders(reader, section);
	}
}
