/*
 * Builds a worksheet's header and footer, each split into left, center and right sections.
 * CreateFromWorksheet first gathers field values into one dictionary: the current date and time,
 * the sheet name and, when the workbook has a file name, its folder and file name. It then passes
 * each of the six page setup strings and images, with that dictionary, to
 * HeaderFooterSection.Create. The setters are private, so the sections are fixed once that factory
 * returns.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MellaRio.Conversion.Element.HeaderFooter;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

internal class HeaderFooter2
{
	private HeaderFooterSection left;

	private HeaderFooterSection center;

	private HeaderFooterSection right;

	private bool isHeader;

	internal HeaderFooterSection GetLeft()
	{
		return left;
	}

	private void SetLeft(HeaderFooterSection value)
	{
		left = value;
	}

	internal HeaderFooterSection GetCenter()
	{
		return center;
	}

	private void SetCenter(HeaderFooterSection value)
	{
		center = value;
	}

	internal HeaderFooterSection GetRight()
	{
		return right;
	}

	private void SetRight(HeaderFooterSection value)
	{
		right = value;
	}

	internal bool GetIsHeader()
	{
		return isHeader;
	}

	private void SetIsHeader(bool value)
	{
		isHeader = value;
	}

	/// <summary>
	/// Private, so instances come only from CreateFromWorksheet.
	/// </summary>
	private HeaderFooter2()
	{ }

	internal static HeaderFooter2[] CreateFromWorksheet(Worksheet worksheet)
	{
		Workbook book = worksheet.Workbook;
		PageSetup setup = worksheet.PageSetup;

		Dictionary<HFFieldType, string> ext = new Dictionary<HFFieldType, string>();

		// Read once, so every section of both header and footer shows the same date and time.
		DateTime now = DateTime.Now;
		ext[HFFieldType.Date] = now.ToShortDateString();
		ext[HFFieldType.Time] = now.ToShortTimeString();
		ext[HFFieldType.SheetName] = worksheet.Name;

		if (book != null)
		{
			if (!string.IsNullOrEmpty(book.FileName))
			{
				FileInfo info = new FileInfo(book.FileName);
				string path = info.FullName;
				string fileName = info.Name;
				// Cuts the file name off the full path and keeps the trailing separator: a full
				// name of C:\docs\a.xlsx with name a.xlsx gives C:\docs\.
				path = path.Substring(0, path.Length - fileName.Length);

				ext[HFFieldType.FilePath] = path;
				ext[HFFieldType.FileName] = fileName;
			}
		}

		HeaderFooter2 header = new HeaderFooter2();
		header.SetIsHeader(true);
		header.SetLeft(HeaderFooterSection.Create(setup.LeftHeader, setup.LeftHeaderImage, ext));
		header.SetCenter(HeaderFooterSection.Create(setup.CenterHeader, setup.CenterHeaderImage, ext));
		header.SetRight(HeaderFooterSection.Create(setup.RightHeader, setup.RightHeaderImage, ext));

		HeaderFooter2 footer = new HeaderFooter2();
		footer.SetIsHeader(false);
		footer.SetLeft(HeaderFooterSection.Create(setup.LeftFooter, setup.LeftFooterImage, ext));
		footer.SetCenter(HeaderFooterSection.Create(setup.CenterFooter, setup.CenterFooterImage, ext));
		footer.SetRight(HeaderFooterSection.Create(setup.RightFooter, setup.RightFooterImage, ext));

		// The header is always at index 0 and the footer at index 1; any section may be null when
		// its text is empty.
		return new HeaderFooter2[] { header, footer };
	}
}
