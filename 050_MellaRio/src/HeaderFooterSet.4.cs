/*
 * Reads the header and footer texts and images from a worksheet's page setup and parses each into
 * a left, center and right section. FromWorksheet builds one dictionary of placeholder values and
 * passes it to all six HeaderFooterSection.Create calls. Every section therefore sees the same
 * date, time, sheet name and file values.
 */
using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;
using MellaRio.Core.Spreadsheet;
using System;
using System.Collections.Generic;
using System.IO;

internal class HeaderFooterSet
{
    private HeaderFooterSection left;
    private HeaderFooterSection center;
    private HeaderFooterSection right;
    /// <summary>
    /// True for the set built from the header properties, false for the footer set.
    /// </summary>
    private bool isHeader;

    internal HeaderFooterSection Left
    {
        get { return this.left; }
        private set { this.left = value; }
    }

    internal HeaderFooterSection Center
    {
        get { return this.center; }
        private set { this.center = value; }
    }

    internal HeaderFooterSection Right
    {
        get { return this.right; }
        private set { this.right = value; }
    }

    internal bool IsHeader
    {
        get { return this.isHeader; }
        private set { this.isHeader = value; }
    }

    private HeaderFooterSet()
    {
    }

    internal static HeaderFooterSet[] FromWorksheet(Worksheet sheet)
    {
        Workbook workbook = sheet.Workbook;
        PageSetup pageSetup = sheet.PageSetup;
        Dictionary<HFFieldType, string> fieldValues = new Dictionary<HFFieldType, string>();
        // Date and time are read once per call, so all six sections show the same moment.
        DateTime now = DateTime.Now;
        fieldValues[HFFieldType.Date] = now.ToShortDateString();
        fieldValues[HFFieldType.Time] = now.ToShortTimeString();
        fieldValues[HFFieldType.SheetName] = sheet.Name;
        // Without a workbook or file name, FilePath and FileName stay out of the dictionary, and
        // those fields keep an unset FieldCode.
        if (workbook != null && !string.IsNullOrEmpty(workbook.FileName))
        {
            FileInfo fileInfo = new FileInfo(workbook.FileName);
            string str1 = fileInfo.FullName;
            string str2 = fileInfo.Name;
            // The folder is the full path minus the file name, so it keeps its trailing separator.
            // For a full name of /data/report.xls, the path is /data/ and the name is report.xls.
            string str3 = str1.Substring(0, str1.Length - str2.Length);
            fieldValues[HFFieldType.FilePath] = str3;
            fieldValues[HFFieldType.FileName] = str2;
        }
        // Index 0 is always the header set and index 1 the footer set; a section is null where its
        // text is blank.
        return new HeaderFooterSet[2]
        {
            new HeaderFooterSet() { IsHeader = true, Left = HeaderFooterSection.Create(pageSetup.LeftHeader, pageSetup.LeftHeaderImage, fieldValues), Center = HeaderFooterSection.Create(pageSetup.CenterHeader, pageSetup.CenterHeaderImage, fieldValues), Right = HeaderFooterSection.Create(pageSetup.RightHeader, pageSetup.RightHeaderImage, fieldValues) },
            new HeaderFooterSet() { IsHeader = false, Left = HeaderFooterSection.Create(pageSetup.LeftFooter, pageSetup.LeftFooterImage, fieldValues), Center = HeaderFooterSection.Create(pageSetup.CenterFooter, pageSetup.CenterFooterImage, fieldValues), Right = HeaderFooterSection.Create(pageSetup.RightFooter, pageSetup.RightFooterImage, fieldValues) }
        };
    }
}
