/*
 * Extends the spreadsheet style with constructors that pass straight to the base style, and with
 * views: the owning workbook's inner workbook, and borders and font wrapper objects built over the
 * base style's Borders and Font.
 */
using System.Drawing;

using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

internal class ExtendedStyle : XlsStyle
{
    internal ExtendedStyle(XlsWorkbook workbook, string name, ExtendedStyle baseStyle) : base(workbook, name, baseStyle) { }
    internal ExtendedStyle(XlsWorkbook workbook, string name) : base(workbook, name) { }
    internal ExtendedStyle(XlsWorkbook workbook, string name, ExtendedStyle baseStyle, bool isBuiltIn) : base(workbook, name, baseStyle, isBuiltIn) { }
    internal ExtendedStyle(XlsWorkbook workbook, StyleRecord2 record) : base(workbook, record) { }

    public Workbook Book
    {
        get { return Workbook.InnerWorkBook; }
    }

    public BordersCollection BordersView
    {
        // Each read builds a new wrapper, so two reads never return the same instance.
        get { return new BordersCollection(Borders); }
    }

    public XlsFontStyle FontView
    {
        get { return new XlsFontStyle(Font); }
    }
}
