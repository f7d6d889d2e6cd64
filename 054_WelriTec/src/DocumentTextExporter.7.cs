/*
 * Builds text output for a section's page setup and for several related formatting objects:
 * columns, page number style, underline, tab stops, and paragraph or page borders. Each method
 * appends tokens to a buffer, where a token is the separator field joined to the string that
 * BookmarkStart.b returns. Most tokens are followed by a value taken from the formatting object,
 * with lengths multiplied by 20; some are rounded to int and others are left as float.
 * WritePageSetup calls PageNumberStyleCode, WriteBorders and WriteColumns itself, while the
 * remaining methods take their input from their callers. Output order follows the order of the
 * Append calls, so moving a step changes the text that is produced.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
	/// <summary>
	/// Every token in this method uses the same key value. Optional settings add their tokens only
	/// when they are set or when they differ from a fixed value. Gutter, default tab width and line
	/// pitch are always written. Borders and columns are appended last, in that order.
	/// </summary>
	private DocumentTextExporter.TextBuffer WritePageSetup(PageSetup pageSetup)
	{
		int key = 15;
		DocumentTextExporter.TextBuffer result = new DocumentTextExporter.TextBuffer();
		// The distances are written as float after scaling, without rounding, so 12.5 becomes 250.
		if (pageSetup.HeaderDistance > 0f)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append(pageSetup.HeaderDistance * 20f);
		}
		if (pageSetup.FooterDistance > 0f)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append(pageSetup.FooterDistance * 20f);
		}
		// An alignment value that is not listed here adds no token.
		switch (pageSetup.VerticalAlignment)
		{
		case PageAlignment.Top:
			result.Append(this.separator + BookmarkStart.b("", key));
			break;
		case PageAlignment.Middle:
			result.Append(this.separator + BookmarkStart.b("", key));
			break;
		case PageAlignment.Justified:
			result.Append(this.separator + BookmarkStart.b("", key));
			break;
		case PageAlignment.Bottom:
			result.Append(this.separator + BookmarkStart.b("", key));
			break;
		}
		switch (pageSetup.CharacterSpacingControl)
		{
		case CharacterSpacing.doNotCompress:
			result.Append(this.separator + BookmarkStart.b("", key));
			break;
		case CharacterSpacing.compressPunctuation:
			result.Append(this.separator + BookmarkStart.b("", key));
			break;
		}
		if (pageSetup.DifferentFirstPageHeaderFooter)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
		}
		if (pageSetup.DifferentOddAndEvenPagesHeaderFooter)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
		}
		// Width and height are written only when they differ from 612 and 792. A width of 595
		// therefore writes 11900, which is 595 × 20 rounded to int.
		if (pageSetup.PageSize.Width != 612f)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append((int)Math.Round((double)(pageSetup.PageSize.Width * 20f)));
		}
		if (pageSetup.PageSize.Height != 792f)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append((int)Math.Round((double)(pageSetup.PageSize.Height * 20f)));
		}
		// Margins follow the same rule, with fixed values of 90 for left and right and 72 for top
		// and bottom. For example, a left margin of 72 writes 1440.
		if (pageSetup.Margins.Left != 90f)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append((int)Math.Round((double)(pageSetup.Margins.Left * 20f)));
		}
		if (pageSetup.Margins.Right != 90f)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append((int)Math.Round((double)(pageSetup.Margins.Right * 20f)));
		}
		if (pageSetup.Margins.Top != 72f)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append((int)Math.Round((double)(pageSetup.Margins.Top * 20f)));
		}
		if (pageSetup.Margins.Bottom != 72f)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append((int)Math.Round((double)(pageSetup.Margins.Bottom * 20f)));
		}
		result.Append(this.separator + BookmarkStart.b("", key));
		result.Append((int)Math.Round((double)(pageSetup.Margins.Gutter * 20f)));
		result.Append(this.separator + BookmarkStart.b("", key));
		result.Append((int)Math.Round((double)(pageSetup.DefaultTabWidth * 20f)));
		if (pageSetup.GutterAtTop)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
		}
		// This token is written on every call, whether or not page numbering restarts.
		result.Append(this.separator + BookmarkStart.b("", key));
		// A restart writes two tokens, then the starting number, then the style token from
		// PageNumberStyleCode, in that order.
		if (pageSetup.RestartPageNumbering)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append(pageSetup.PageStartingNumber);
			result.Append(this.PageNumberStyleCode(pageSetup.PageNumberStyle));
		}
		result.Append(this.separator + BookmarkStart.b("", key));
		result.Append(pageSetup.LinePitch * 20f);
		if (pageSetup.PitchType == GridPitchType.LinesOnly)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
		}
		result.Append(this.WriteBorders(pageSetup.Borders));
		// The `as` cast gives null when OwnerBase is not a Section, and `.Columns` would then
		// throw. This call therefore requires the page setup to be owned by a Section.
		result.Append(this.WriteColumns((pageSetup.OwnerBase as Section).Columns));
		return result;
	}

	/// <summary>
	/// Each of the four listed styles returns its own token. Any other style falls through to the
	/// token returned at the end.
	/// </summary>
	private string PageNumberStyleCode(PageNumberStyle style)
	{
		int key = 7;
		switch (style)
		{
		case PageNumberStyle.RomanUpper:
			return this.separator + BookmarkStart.b("", key);
		case PageNumberStyle.RomanLower:
			return this.separator + BookmarkStart.b("", key);
		case PageNumberStyle.LetterUpper:
			return this.separator + BookmarkStart.b("", key);
		case PageNumberStyle.LetterLower:
			return this.separator + BookmarkStart.b("", key);
		}
		return this.separator + BookmarkStart.b("", key);
	}

	private DocumentTextExporter.OutputBuffer WriteColumns(ColumnCollection columns)
	{
		int key = 14;
		DocumentTextExporter.OutputBuffer result = new DocumentTextExporter.OutputBuffer();
		// An empty collection produces an empty buffer, so the caller appends nothing for columns.
		if (columns.Count <= 0)
		{
			return result.Append(string.Empty);
		}
		PageSetup pageSetup = columns.OwnerSection.PageSetup;
		result.Append(this.separator + BookmarkStart.b("", key));
		result.Append(columns.Count);
		// With equal widths, only the column count is written, plus the spacing of column 0 when
		// there are at least two columns.
		if (pageSetup.EqualColumnWidth)
		{
			if (columns.Count > 1)
			{
				result.Append(this.separator + BookmarkStart.b("", key));
				result.Append(columns[0].Space * 20f);
			}
		}
		else if (columns.Count != 1)
		{
			int count = columns.Count;
			for (int i = 0; i < count; i++)
			{
				Column column = columns[i];
				result.Append(this.separator + BookmarkStart.b("", key));
				result.Append(i + 1);
				result.Append(this.separator + BookmarkStart.b("", key));
				result.Append(column.Width * 20f);
				result.Append(this.separator + BookmarkStart.b("", key));
				result.Append(column.Space * 20f);
			}
		}
		// The line-between flag is checked after both width branches, so it is written whenever it
		// is set.
		if (pageSetup.ColumnsLineBetween)
		{
			result.Append(this.separator + BookmarkStart.b("", key));
		}
		return result;
	}

	/// <summary>
	/// This method writes into the caller's buffer instead of returning one. A style that is not
	/// listed adds nothing.
	/// </summary>
	private void WriteUnderline(UnderlineStyle style, DocumentTextExporter.OutputBuffer output)
	{
		int key = 11;
		switch (style)
		{
		case UnderlineStyle.None:
			output.Append(this.separator + BookmarkStart.b("", key));
			return;
		case UnderlineStyle.Single:
			output.Append(this.separator + BookmarkStart.b("", key));
			return;
		case UnderlineStyle.Words:
			output.Append(this.separator + BookmarkStart.b("", key));
			return;
		case UnderlineStyle.Double:
			output.Append(this.separator + BookmarkStart.b("", key));
			return;
		case UnderlineStyle.Dotted:
			output.Append(this.separator + BookmarkStart.b("", key));
			return;
		case UnderlineStyle.Thick:
			output.Append(this.separator + BookmarkStart.b("", key));
			return;
		case UnderlineStyle.Dash:
			output.Append(this.separator + BookmarkStart.b("", key));
			return;
		case UnderlineStyle.Wavy:
			output.Append(this.separator + BookmarkStart.b("", key));
			return;
		case UnderlineStyle.WavyHeavy:
			output.Append(this.separator + BookmarkStart.b("", key));
			return;
		case UnderlineStyle.DashLong:
			output.Append(this.separator + BookmarkStart.b("", key));
			return;
		case UnderlineStyle.WavyDouble:
			output.Append(this.separator + BookmarkStart.b("", key));
			return;
		}
	}

	private DocumentTextExporter.OutputBuffer WriteTabs(TabCollection tabs)
	{
		int key = 19;
		DocumentTextExporter.OutputBuffer result = new DocumentTextExporter.OutputBuffer();
		// Returns an empty buffer when there are no tab stops.
		if (tabs.Count <= 0)
		{
			return result;
		}
		int count = tabs.Count;
		for (int i = 0; i < count; i++)
		{
			Tab tab = tabs[i];
			// A justification that is not listed here, and a leader that is not listed below, add
			// no token. The position token and value are still written for every tab.
			switch (tab.Justification)
			{
			case TabJustification.Centered:
				result.Append(this.separator + BookmarkStart.b("", key));
				break;
			case TabJustification.Right:
				result.Append(this.separator + BookmarkStart.b("", key));
				break;
			case TabJustification.Decimal:
				result.Append(this.separator + BookmarkStart.b("", key));
				break;
			}
			switch (tab.TabLeader)
			{
			case TabLeader.Dotted:
				result.Append(this.separator + BookmarkStart.b("", key));
				break;
			case TabLeader.Hyphenated:
				result.Append(this.separator + BookmarkStart.b("", key));
				break;
			case TabLeader.Single:
				result.Append(this.separator + BookmarkStart.b("", key));
				break;
			case TabLeader.Heavy:
				result.Append(this.separator + BookmarkStart.b("", key));
				break;
			}
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append(tab.Position * 20f);
		}
		return result;
	}

	private DocumentTextExporter.TextBuffer WriteParagraphBorders(ParagraphFormat format)
	{
		int key = 9;
		DocumentTextExporter.TextBuffer result = new DocumentTextExporter.TextBuffer();
		// ApplyBase is called on the result of CloneBorders rather than on format.Borders itself.
		// When the owner is a Paragraph, its style's borders are applied as the base.
		Borders borders = format.Borders.CloneBorders();
		Paragraph paragraph = format.OwnerBase as Paragraph;
		if (paragraph != null)
		{
			borders.ApplyBase(paragraph.ParaStyle.ParagraphFormat.Borders);
		}
		// Each side is written only when its key is present, in the order top, left, bottom,
		// right, and each side uses FormatBorder with false.
		if (borders.HasKey(2))
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append(this.FormatBorder(borders.Top, false));
		}
		if (borders.HasKey(1))
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append(this.FormatBorder(borders.Left, false));
		}
		if (borders.HasKey(3))
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append(this.FormatBorder(borders.Bottom, false));
		}
		if (borders.HasKey(4))
		{
			result.Append(this.separator + BookmarkStart.b("", key));
			result.Append(this.FormatBorder(borders.Right, false));
		}
		return result;
	}

	private DocumentTextExporter.TextBuffer WriteBorders(Borders borders)
	{
		int key = 7;
		DocumentTextExporter.TextBuffer result = new DocumentTextExporter.TextBuffer();
		// When there are no borders, an empty string is appended and nothing else is written.
		if (borders.NoBorder)
		{
			result.Append(string.Empty);
			return result;
		}
		// Two leading tokens come first, then all four sides in the order top, bottom, left,
		// right. This order differs from the one used by WriteParagraphBorders.
		result.Append(this.separator + BookmarkStart.b("", key));
		result.Append(this.separator + BookmarkStart.b("", key));
		result.Append(this.FormatBorder(borders.Top, false));
		result.Append(this.separator + BookmarkStart.b("", key));
		result.Append(this.FormatBorder(borders.Bottom, false));
		result.Append(this.separator + BookmarkStart.b("", key));
		result.Append(this.FormatBorder(borders.Left, false));
		result.Append(this.separator + BookmarkStart.b("", key));
		result.Append(this.FormatBorder(borders.Right, false));
		return result;
	}
}
