/*
 * Draws the header and footer of one printed page of a worksheet. ApplyRecord picks the page
 * setup, then runs ApplyPageSections twice, for headers first and then for footers. The isHeader
 * field carries that choice into WriteSections. ApplyPageSections picks the first-page, even-page
 * or default texts and groups the sections that are present. WriteSections then builds one
 * PageSectionStack per section, resolves its text through a SheetImageRenderer and draws it.
 */
using System;
using System.Collections;
using System.Globalization;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormatBuilder
{
	private PageSetup2 pageSetup;

	private Workbook2 workbook;

	private Worksheet2 worksheet;

	/// <summary>
	/// Created once in the constructor and handed to every SheetImageRenderer, so its entries carry
	/// over between sections and pages.
	/// </summary>
	private Hashtable cache;

	private double spacing;

	private bool isHeader;

	internal TableRenderer renderer;

	private PageSectionStack section;

	private SheetImageRenderer imageRenderer;

	internal FormatBuilder(Workbook2 workbook, TableRenderer renderer)
	{
		this.workbook = workbook;
		this.cache = new Hashtable();
		this.renderer = renderer;
	}

	internal void ApplyRecord(Worksheet2 sheet, int pageNumber, int pageCount, PageLayout layout)
	{
		this.worksheet = sheet;
		this.pageSetup = this.worksheet.ActiveCell();
		// Chart sheets take their page setup from their first child object instead of the active
		// cell.
		if (sheet.PrintMode() == BoundSheetType.Chart)
		{
			this.pageSetup = this.worksheet.Children().ajws(0).pvw();
		}
		this.isHeader = true;
		this.ApplyPageSections(pageNumber, pageCount, layout);
		this.isHeader = false;
		this.ApplyPageSections(pageNumber, pageCount, layout);
	}

	private void ApplyPageSections(int pageNumber, int pageCount, PageLayout layout)
	{
		string[] strArrays = null;
		string[] strArrays1 = null;
		string[] strArrays2 = null;
		string str;
		string str1;
		string str2;
		int num1 = 0;
		// First-page texts take precedence: with both options on, page 1 uses the first-page set.
		// Otherwise, even page numbers such as 2 or 4 use the even set when that option is on.
		if (this.pageSetup.DifferentFirst() && pageNumber == 1)
		{
			if (this.isHeader)
			{
				str = this.pageSetup.GetFirstPageHeaderText(0);
				str1 = this.pageSetup.GetFirstPageHeaderText(1);
				str2 = this.pageSetup.GetFirstPageHeaderText(2);
			}
			else
			{
				str = this.pageSetup.GetFirstPageFooterText(0);
				str1 = this.pageSetup.GetFirstPageFooterText(1);
				str2 = this.pageSetup.GetFirstPageFooterText(2);
			}
		}
		else if (this.pageSetup.DifferentOddEven() && pageNumber % 2 == 0)
		{
			if (this.isHeader)
			{
				str = this.pageSetup.GetEvenPageHeaderText(0);
				str1 = this.pageSetup.GetEvenPageHeaderText(1);
				str2 = this.pageSetup.GetEvenPageHeaderText(2);
			}
			else
			{
				str = this.pageSetup.GetEvenPageFooterText(0);
				str1 = this.pageSetup.GetEvenPageFooterText(1);
				str2 = this.pageSetup.GetEvenPageFooterText(2);
			}
		}
		else
		{
			if (this.isHeader)
			{
				str = this.pageSetup.GetHeaderText(0);
				str1 = this.pageSetup.GetHeaderText(1);
				str2 = this.pageSetup.GetHeaderText(2);
			}
			else
			{
				str = this.pageSetup.GetFooterText(0);
				str1 = this.pageSetup.GetFooterText(1);
				str2 = this.pageSetup.GetFooterText(2);
			}
		}
		// A section counts when its text is not null, but the third counts only if it holds at
		// least two characters; when no section counts, nothing is drawn.
		if (str != null)
		{
			num1++;
		}
		if (str1 != null)
		{
			num1++;
		}
		if (str2 != null && str2.Length >= 2)
		{
			num1++;
		}
		if (num1 == 0)
		{
			return;
		}
		if (num1 == 1)
		{
			if (str != null)
			{
				strArrays = new string[] { str };
				strArrays1 = new string[] { RecordTableEnumerator.b("", 16) };
			}
			else
			{
				if (str1 != null)
				{
					strArrays = new string[] { str1 };
					strArrays1 = new string[] { RecordTableEnumerator.b("", 16) };
				}
				if (str2 != null)
				{
					strArrays = new string[] { str2 };
					strArrays1 = new string[] { RecordTableEnumerator.b("", 16) };
				}
			}
			strArrays2 = new string[] { this.spacing.ToString(NumberFormatInfo.InvariantInfo) };
			this.WriteSections(strArrays, strArrays1, strArrays2, pageNumber, pageCount, layout);
			return;
		}
		// When exactly the first and third sections are present, each gets half the spacing
		// rounded to two places; for example, spacing 3 gives 1.5 for each.
		if (num1 == 2 && str != null && str2 != null)
		{
			double num = Math.Round(this.spacing / 2, 2);
			string[] strArrays4 = new string[] { num.ToString(NumberFormatInfo.InvariantInfo), num.ToString(NumberFormatInfo.InvariantInfo) };
			string[] strArrays6 = new string[] { RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16) };
			this.WriteSections(new string[] { str, str2 }, strArrays6, strArrays4, pageNumber, pageCount, layout);
			return;
		}
		// Any other case, two sections including the middle one or all three, passes all three
		// texts; WriteSections still builds and draws a section for a null text.
		string[] strArrays7 = new string[] { RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16) };
		this.WriteSections(new string[] { str, str1, str2 }, strArrays7, strArrays2, pageNumber, pageCount, layout);
	}

	private void WriteSections(string[] texts, string[] alignments, string[] sizes, int pageNumber, int pageCount, PageLayout layout)
	{
		for (int num = 0; num < texts.Length; num++)
		{
			string text = texts[num];
			string alignment = alignments[num];
			ItemKind kind = this.isHeader ? ItemKind.Header : ItemKind.Footer;
			ItemKind position;
			if (alignment == RecordTableEnumerator.b("", 19))
			{
				position = ItemKind.Left;
			}
			else if (alignment == RecordTableEnumerator.b("", 19))
			{
				position = ItemKind.Center;
			}
			else if (alignment == RecordTableEnumerator.b("", 19))
			{
				position = ItemKind.Right;
			}
			else
			{
				position = ItemKind.Center;
			}
			// A new stack is built for each section, positioned by its alignment and marked as
			// header or footer by isHeader.
			this.section = new PageSectionStack(this.renderer.OutputGroup, layout, this.pageSetup, position, kind, this.workbook);
			if (text != null)
			{
				this.imageRenderer = new SheetImageRenderer(this.section, this.workbook.Sheets().rgm(layout.Flags), this.cache, pageNumber, pageCount);
				// A failed resolution throws out of ApplyRecord, so no later section of this page
				// is drawn, including the footers when this happens in the header pass.
				if (this.imageRenderer.ResolveReference(ref text) == ParseResult.Failed)
				{
					throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 19));
				}
			}
			this.section.DrawBlocks();
		}
	}
}
