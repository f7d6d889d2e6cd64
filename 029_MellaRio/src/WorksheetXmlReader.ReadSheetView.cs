// Part of the xlsx reader written from its caller ReadSheetViews (no copy holds it): one sheetView element into the
// sheet's view settings - the attributes WorksheetXmlWriter5.WriteSheetView2 writes, then the pane and selection
// children (WriteSheetView / WriteSelection).
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetXmlReader
{
    private void ReadSheetView(XmlReader reader, XlsWorksheetBase sheetBase)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheetBase == null)
            throw new ArgumentNullException("sheetBase");

        XlsWorksheet sheet = sheetBase as XlsWorksheet;
        IWindowTwoRecord windowTwo = sheetBase.WindowTwo;

        if (reader.MoveToAttribute("tabSelected"))
            windowTwo.IsPaged = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("defaultGridColor"))
            windowTwo.IsDefaultGridColor = XmlConvert.ToBoolean(reader.Value);

        if (sheet != null)
        {
            if (reader.MoveToAttribute("tabSelected"))
                sheet.IsSelected = XmlConvert.ToBoolean(reader.Value);
            if (reader.MoveToAttribute("showGridLines"))
                sheet.GridLinesVisible = XmlConvert.ToBoolean(reader.Value);
            if (reader.MoveToAttribute("showRowColHeaders"))
                sheet.RowColumnHeadersVisible = XmlConvert.ToBoolean(reader.Value);
            if (reader.MoveToAttribute("showZeros"))
                sheet.IsDisplayZeros = XmlConvert.ToBoolean(reader.Value);
            if (reader.MoveToAttribute("rightToLeft"))
                sheet.IsRightToLeft = XmlConvert.ToBoolean(reader.Value);
            if (reader.MoveToAttribute("zoomScale"))
                sheet.Zoom = XmlConvert.ToInt32(reader.Value);
            if (reader.MoveToAttribute("zoomScaleNormal"))
                sheet.ZoomScaleNormal = XmlConvert.ToInt32(reader.Value);
            if (reader.MoveToAttribute("zoomScaleSheetLayoutView"))
                sheet.ZoomScalePageBreakView = XmlConvert.ToInt32(reader.Value);
            if (reader.MoveToAttribute("zoomScalePageLayoutView"))
                sheet.ZoomScalePageLayoutView = XmlConvert.ToInt32(reader.Value);
            if (reader.MoveToAttribute("colorId"))
                sheet.GridLineColor = (ExcelColors)XmlConvert.ToInt32(reader.Value);
            if (reader.MoveToAttribute("view"))
            {
                switch (reader.Value)
                {
                    case "pageBreakPreview":
                        sheet.ViewMode = ViewMode.Preview;
                        break;
                    case "pageLayout":
                        sheet.ViewMode = ViewMode.Layout;
                        break;
                    default:
                        sheet.ViewMode = ViewMode.Normal;
                        break;
                }
            }
            if (reader.MoveToAttribute("topLeftCell"))
            {
                long key = CellKeyHelper.CellRefToRowCol(reader.Value);
                if (key >= 0)
                {
                    sheet.TopVisibleRow = CellKeyHelper.GetRow(key);
                    sheet.LeftVisibleColumn = CellKeyHelper.GetColumn(key);
                }
            }
        }

        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (sheet != null && reader.NodeType == XmlNodeType.Element && reader.LocalName == "pane")
                    ReadPane(reader, sheet);
                else if (sheet != null && reader.NodeType == XmlNodeType.Element && reader.LocalName == "selection")
                    ReadPaneSelection(reader, sheet);
                else
                    reader.Skip();
            }
        }
        reader.Read();
    }

    // pane: the splits (twips, or rows/columns when frozen), the bottom-right pane's top-left cell, the active pane
    // and the frozen state, into the sheet's PANE record and WINDOW2 flags.
    private void ReadPane(XmlReader reader, XlsWorksheet sheet)
    {
        PaneRecord3 pane = sheet.Pane;
        if (pane == null)
        {
            pane = (PaneRecord3)RecordFactory.CreateRecord(TBIFFRecord.Pane);
            sheet.Pane = pane;
        }
        if (reader.MoveToAttribute("xSplit"))
        {
            pane.XSplit = (int)XmlConvert.ToDouble(reader.Value);
            sheet.VerticalSplit = pane.XSplit;
        }
        if (reader.MoveToAttribute("ySplit"))
        {
            pane.YSplit = (int)XmlConvert.ToDouble(reader.Value);
            sheet.HorizontalSplit = pane.YSplit;
        }
        if (reader.MoveToAttribute("topLeftCell"))
        {
            long key = CellKeyHelper.CellRefToRowCol(reader.Value);
            if (key >= 0)
            {
                pane.TopRow = CellKeyHelper.GetRow(key) - 1;
                pane.LeftColumn = CellKeyHelper.GetColumn(key) - 1;
                sheet.FirstVisibleRow = pane.TopRow;
                sheet.FirstVisibleColumn = pane.LeftColumn;
            }
        }
        if (reader.MoveToAttribute("activePane"))
        {
            pane.ActivePane = (ushort)GetActivePane(reader.Value);
            sheet.ActivePane = pane.ActivePane;
        }
        if (reader.MoveToAttribute("state"))
            ApplySheetLock(sheet.WindowTwo, reader.Value);
        reader.MoveToElement();
        reader.Skip();
    }
}
