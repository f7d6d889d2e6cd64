/*
 * Builds the header and the footer of a worksheet, each as three sections parsed from the page
 * setup's left, centre and right strings and images. Field values are computed once and shared by
 * all six sections: the date, the time, the sheet name and, when the workbook has a file name, its
 * folder and file name. The result always has two entries, with the header first and the footer
 * second.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;

internal class HeaderFooterSet
{
    internal HeaderFooterSection Left { get; private set; }
    internal HeaderFooterSection Center { get; private set; }
    internal HeaderFooterSection Right { get; private set; }
    internal bool IsHeader { get; private set; }

    private HeaderFooterSet()
    {
    }

    internal static HeaderFooterSet[] FromWorksheet(Worksheet sheet)
    {
        Workbook workbook = sheet.Workbook;
        PageSetup setup = sheet.PageSetup;

        Dictionary<HFFieldType, string> fieldValues = new Dictionary<HFFieldType, string>();

        // Date and time are read once, so all six sections show the same moment, formatted with
        // the current culture's short patterns.
        DateTime now = DateTime.Now;
        fieldValues[HFFieldType.Date] = now.ToShortDateString();
        fieldValues[HFFieldType.Time] = now.ToShortTimeString();
        fieldValues[HFFieldType.SheetName] = sheet.Name;
        if (workbook != null && !string.IsNullOrEmpty(workbook.FileName))
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(workbook.FileName);
            string filePath = fileInfo.FullName;
            string fileName = fileInfo.Name;
            // Removing the file name from the full path leaves the folder with its trailing
            // separator; for example, C:\docs\book.xlsx gives C:\docs\ and book.xlsx.
            filePath = filePath.Substring(0, filePath.Length - fileName.Length);

            fieldValues[HFFieldType.FilePath] = filePath;
            fieldValues[HFFieldType.FileName] = fileName;
        }

        // Any section whose string is blank is null in these sets.
        HeaderFooterSet[] hffvList = new HeaderFooterSet[2];
        hffvList[0] = new HeaderFooterSet()
        {
            IsHeader = true,
            Left = HeaderFooterSection.Parse(setup.LeftHeader, setup.LeftHeaderImage, fieldValues),
            Center = HeaderFooterSection.Parse(setup.CenterHeader, setup.CenterHeaderImage, fieldValues),
            Right = HeaderFooterSection.Parse(setup.RightHeader, setup.RightHeaderImage, fieldValues)
        };

        hffvList[1] = new HeaderFooterSet()
        {
            IsHeader = false,
            Left = HeaderFooterSection.Parse(setup.LeftFooter, setup.LeftFooterImage, fieldValues),
            Center = HeaderFooterSection.Parse(setup.CenterFooter, setup.CenterFooterImage, fieldValues),
            Right = HeaderFooterSection.Parse(setup.RightFooter, setup.RightFooterImage, fieldValues)
        };
        return hffvList;
    }
}
