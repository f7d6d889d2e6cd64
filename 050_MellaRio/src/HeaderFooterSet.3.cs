using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;

/// <summary>
/// Represents the header and footer sections of a worksheet.
/// </summary>
class HeaderFooterSet
{
    private HeaderFooterPart left;
    private HeaderFooterPart center;
    private HeaderFooterPart right;
    private bool isHeader;

    /// <summary>
    /// Left section.
    /// </summary>
    internal HeaderFooterPart Left { get { return left; } private set { left = value; } }

    /// <summary>
    /// Center section.
    /// </summary>
    internal HeaderFooterPart Center { get { return center; } private set { center = value; } }

    /// <summary>
    /// Right section.
    /// </summary>
    internal HeaderFooterPart Right { get { return right; } private set { right = value; } }

    /// <summary>
    /// If true, this object contains header information. In the opposite case, it contains footer information.
    /// </summary>
    internal bool IsHeader { get { return isHeader; } private set { isHeader = value; } }

    private HeaderFooterSet() { }

    /// <summary>
    /// Gets an array of header or footer fields from the specified worksheet.
    /// </summary>
    /// <param name="sheet">Worksheet to get header or footer string.</param>
    /// <returns>Array with two objects. First object contains header information, second - footer.</returns>
    internal static HeaderFooterSet[] FromWorksheet(Worksheet sheet)
    {
        Workbook workbook = sheet.Workbook;

        PageSetup pageSetup = sheet.PageSetup;

        Dictionary<HFFieldType, string> replacements = new Dictionary<HFFieldType, string>();
        DateTime now = DateTime.Now;
        replacements[HFFieldType.Date] = now.ToShortDateString();
        replacements[HFFieldType.Time] = now.ToShortTimeString();
        replacements[HFFieldType.SheetName] = sheet.Name;

        if (!object.ReferenceEquals(workbook, null) &&
            !String.IsNullOrEmpty(workbook.FileName))
        {
            FileInfo fileInfo = new FileInfo(workbook.FileName);
            string filePath = fileInfo.FullName;
            string fileName = fileInfo.Name;
            filePath = filePath.Substring(0, filePath.Length - fileName.Length);
            replacements[HFFieldType.FilePath] = filePath;
            replacements[HFFieldType.FileName] = fileName;
        }

        HeaderFooterSet[] sets = new HeaderFooterSet[2];

        sets[0] = new HeaderFooterSet
        {
            isHeader = true,
            Left = HeaderFooterPart.Create(pageSetup.LeftHeader, pageSetup.LeftHeaderImage, replacements),
            Center = HeaderFooterPart.Create(pageSetup.CenterHeader, pageSetup.CenterHeaderImage, replacements),
            Right = HeaderFooterPart.Create(pageSetup.RightHeader, pageSetup.RightHeaderImage, replacements)
        };
        sets[1] = new HeaderFooterSet
        {
            isHeader = false,
            Left = HeaderFooterPart.Create(pageSetup.LeftFooter, pageSetup.LeftFooterImage, replacements),
            Center = HeaderFooterPart.Create(pageSetup.CenterFooter, pageSetup.CenterFooterImage, replacements),
            Right = HeaderFooterPart.Create(pageSetup.RightFooter, pageSetup.RightFooterImage, replacements)
        }; return sets;
    }
}
