/*
 * Builds the header and footer of a worksheet, three sections each, for page output. It first
 * gathers field values from the current local time, the sheet name and, when set, the workbook's
 * file name. The same values are then passed to every section parse. Sections whose text is empty
 * come out null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;

internal class HeaderFooterSet
{
  private HeaderFooterSection left;
  private HeaderFooterSection center;
  private HeaderFooterSection right;
  private bool isHeader;

  internal HeaderFooterSection Left()
  {
    return this.left;
  }

  internal HeaderFooterSection Center()
  {
    return this.center;
  }

  internal HeaderFooterSection Right()
  {
    return this.right;
  }

  internal bool IsHeader()
  {
    return this.isHeader;
  }

  private void SetLeft(HeaderFooterSection value)
  {
    this.left = value;
  }

  private void SetCenter(HeaderFooterSection value)
  {
    this.center = value;
  }

  private void SetRight(HeaderFooterSection value)
  {
    this.right = value;
  }

  private void SetIsHeader(bool value)
  {
    this.isHeader = value;
  }

  private HeaderFooterSet()
  {
  }

  internal static HeaderFooterSet[] FromWorksheet(Worksheet worksheet)
  {
    MellaRio.Workbook workbook = worksheet.Workbook;
    PageSetup pageSetup = worksheet.PageSetup;
    // PageNumber and NumberOfPages get no entry here, so those fields are created without text.
    Dictionary<HFFieldType, string> Dictionary = new Dictionary<HFFieldType, string>();
    DateTime now = DateTime.Now;
    Dictionary[HFFieldType.Date] = now.ToShortDateString();
    Dictionary[HFFieldType.Time] = now.ToShortTimeString();
    Dictionary[HFFieldType.SheetName] = worksheet.Name;
    if (workbook != null && !string.IsNullOrEmpty(workbook.FileName))
    {
      FileInfo fileInfo = new FileInfo(workbook.FileName);
      string s = fileInfo.FullName;
      string name = fileInfo.Name;
      // The path is the full name with the file name cut off, so the trailing separator stays. For
      // example, "C:\docs\book.xlsx" minus "book.xlsx" gives "C:\docs\".
      string str = s.Substring(0, s.Length - name.Length);
      Dictionary[HFFieldType.FilePath] = str;
      Dictionary[HFFieldType.FileName] = name;
    }
    HeaderFooterSet header = new HeaderFooterSet();
    header.SetIsHeader(true);
    header.SetLeft(HeaderFooterSection.Create(pageSetup.LeftHeader, pageSetup.LeftHeaderImage, Dictionary));
    header.SetCenter(HeaderFooterSection.Create(pageSetup.CenterHeader, pageSetup.CenterHeaderImage, Dictionary));
    header.SetRight(HeaderFooterSection.Create(pageSetup.RightHeader, pageSetup.RightHeaderImage, Dictionary));
    HeaderFooterSet footer = new HeaderFooterSet();
    footer.SetIsHeader(false);
    footer.SetLeft(HeaderFooterSection.Create(pageSetup.LeftFooter, pageSetup.LeftFooterImage, Dictionary));
    footer.SetCenter(HeaderFooterSection.Create(pageSetup.CenterFooter, pageSetup.CenterFooterImage, Dictionary));
    footer.SetRight(HeaderFooterSection.Create(pageSetup.RightFooter, pageSetup.RightFooterImage, Dictionary));
    // Index 0 is the header and index 1 the footer.
    return new HeaderFooterSet[2]
    {
      header,
      footer
    };
  }
}
