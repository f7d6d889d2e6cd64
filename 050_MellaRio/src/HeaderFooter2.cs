/*
 * Builds the printed header and footer of a worksheet, each split into left, center and right
 * sections. CreateHeaderFooters is the only way to get instances, because the constructor and
 * setters are private. It gathers field values such as date, time, sheet name and file location
 * into one dictionary. It then passes each PageSetup text and image pair, with that shared
 * dictionary, to HeaderFooterSection.Create.
 */
using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;
using System;
using System.Collections.Generic;
using System.IO;

internal class HeaderFooter2
{
	private HeaderFooterSection left;

	private HeaderFooterSection center;

	private HeaderFooterSection right;

	private bool isHeader;

	private HeaderFooter2()
	{
	}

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

	internal static HeaderFooter2[] CreateHeaderFooters(Worksheet worksheet)
	{
		Workbook workbook = worksheet.Workbook;
		PageSetup pageSetup = worksheet.PageSetup;
		Dictionary<HFFieldType, string> dictionary = new Dictionary<HFFieldType, string>();
		// One timestamp feeds both Date and Time, so the two agree even if the clock ticks between
		// the calls.
		DateTime now = DateTime.Now;
		dictionary[HFFieldType.Date] = now.ToShortDateString();
		dictionary[HFFieldType.Time] = now.ToShortTimeString();
		dictionary[HFFieldType.SheetName] = worksheet.Name;
		// File fields are added only when the workbook has a file name; otherwise the FilePath and
		// FileName keys stay absent.
		if (workbook != null && !string.IsNullOrEmpty(workbook.FileName))
		{
			FileInfo fileInfo = new FileInfo(workbook.FileName);
			string fullName = fileInfo.FullName;
			string name = fileInfo.Name;
			// Cuts the name off the full path, leaving the folder with its trailing separator:
			// C:\data\book.xlsx gives path C:\data\ and name book.xlsx.
			fullName = fullName.Substring(0, fullName.Length - name.Length);
			dictionary[HFFieldType.FilePath] = fullName;
			dictionary[HFFieldType.FileName] = name;
		}
		// Index 0 is always the header and index 1 the footer.
		HeaderFooter2[] array = new HeaderFooter2[2]
		{
			new HeaderFooter2(),
			null
		};
		array[0].SetIsHeader(true);
		array[0].SetLeft(HeaderFooterSection.Create(pageSetup.LeftHeader, pageSetup.LeftHeaderImage, dictionary));
		array[0].SetCenter(HeaderFooterSection.Create(pageSetup.CenterHeader, pageSetup.CenterHeaderImage, dictionary));
		array[0].SetRight(HeaderFooterSection.Create(pageSetup.RightHeader, pageSetup.RightHeaderImage, dictionary));
		array[1] = new HeaderFooter2();
		array[1].SetIsHeader(false);
		array[1].SetLeft(HeaderFooterSection.Create(pageSetup.LeftFooter, pageSetup.LeftFooterImage, dictionary));
		array[1].SetCenter(HeaderFooterSection.Create(pageSetup.CenterFooter, pageSetup.CenterFooterImage, dictionary));
		array[1].SetRight(HeaderFooterSection.Create(pageSetup.RightFooter, pageSetup.RightFooterImage, dictionary));
		return array;
	}
}
