/*
 * Builds a worksheet's printed header and footer as two objects, each holding a left, center and
 * right section. FromWorksheet first gathers substitution text for the date, the time and the
 * sheet name. When the workbook has a file name, it also gathers the folder path and the file
 * name. It then hands the same dictionary, with each of the page setup's six text and image pairs,
 * to HeaderFooterSection.Create. Because Create returns null for blank text, any of Left, Center
 * or Right may be null.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class HeaderFooterPair
{
    private HeaderFooterSection left;
    internal HeaderFooterSection Left
    {
        get { return left; }
        private set { left = value; }
    }
    private HeaderFooterSection center;
    internal HeaderFooterSection Center
    {
        get { return center; }
        private set { center = value; }
    }
    private HeaderFooterSection right;
    internal HeaderFooterSection Right
    {
        get { return right; }
        private set { right = value; }
    }
    private bool isHeader;
    internal bool IsHeader
    {
        get { return isHeader; }
        private set { isHeader = value; }
    }

    /// <summary>
    /// Private so that instances come only from FromWorksheet, which sets every property through
    /// the private setters.
    /// </summary>
    private HeaderFooterPair()
    {
    }

    internal static HeaderFooterPair[] FromWorksheet(MellaRio.Worksheet sheet)
    {
        MellaRio.Workbook workbook = sheet.Workbook;
        MellaRio.PageSetup setup = sheet.PageSetup;
        Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> values = new Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string>();
        // Read once so that the Date and Time values come from the same instant.
        DateTime now = DateTime.Now;
        values[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Date] = now.ToShortDateString();
        values[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Time] = now.ToShortTimeString();
        values[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.SheetName] = sheet.Name;
        // Without a file name, the FilePath and FileName keys stay absent, and fields of those
        // types are created with no Text.
        if (workbook != null && !string.IsNullOrEmpty(workbook.FileName))
        {
            FileInfo file = new FileInfo(workbook.FileName);
            string path = file.FullName, name = file.Name;
            // Cuts the name off the end of the full path, keeping the trailing separator; for
            // example "C:\docs\book.xlsx" gives path "C:\docs\" and name "book.xlsx".
            path = path.Substring(0, path.Length - name.Length);
            values[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FilePath] = path;
            values[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FileName] = name;
        }
        // Element 0 is always the header and element 1 the footer, and all six sections share one
        // values dictionary.
        HeaderFooterPair[] pairs = new HeaderFooterPair[2] { new HeaderFooterPair() { IsHeader = true, Left = HeaderFooterSection.Create(setup.LeftHeader, setup.LeftHeaderImage, values), Center = HeaderFooterSection.Create(setup.CenterHeader, setup.CenterHeaderImage, values), Right = HeaderFooterSection.Create(setup.RightHeader, setup.RightHeaderImage, values) }, new HeaderFooterPair() { IsHeader = false, Left = HeaderFooterSection.Create(setup.LeftFooter, setup.LeftFooterImage, values), Center = HeaderFooterSection.Create(setup.CenterFooter, setup.CenterFooterImage, values), Right = HeaderFooterSection.Create(setup.RightFooter, setup.RightFooterImage, values) } };
        return pairs;
    }
}
