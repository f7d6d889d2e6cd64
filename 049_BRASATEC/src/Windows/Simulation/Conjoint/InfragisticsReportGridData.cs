// The simulator's report grid, which no part holds, written from its callers in ScenarioViewModel
// (GenerateReport and the simulation and sensitivity reports): cells written row by row into tabs
// of a workbook, which SaveExcelReport saves.
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using BRASATEC.Analysis;
using Infragistics.Documents.Excel;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    class InfragisticsReportGridData : ISimulatorReportGrid
    {
        private CultureInfo culture;
        private Worksheet sheet;
        private int row, column;

        public static InfragisticsReportGridData CreateNew(CultureInfo culture, WorkbookFormat format)
        {
            return new InfragisticsReportGridData { culture = culture, Workbook = new Workbook(format), Precision = 5 };
        }

        public Workbook Workbook { get; private set; }

        /// <summary>Decimals shown for numbers that are not percentages.</summary>
        public int Precision { get; set; }

        public void BeginWriting(bool bAddTab, string strTitle = "")
        {
            Workbook.Worksheets.Clear();
            sheet = null;
            if (bAddTab) AddTab(strTitle);
        }

        /// <summary>A new sheet, written from its top left cell; sheet names are unique and at most 31 characters.</summary>
        public void AddTab(string strTitle = "")
        {
            string name = string.IsNullOrEmpty(strTitle) ? "Sheet" + (Workbook.Worksheets.Count + 1) : strTitle;
            name = name.Length > 31 ? name.Substring(0, 31) : name;
            for (int i = 2; Workbook.Worksheets.Any(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase)); i++)
                name = (name.Length > 27 ? name.Substring(0, 27) : name) + " (" + i + ")";
            sheet = Workbook.AddWorksheet(name);
            row = column = 0;
        }

        public void Write(object obj, ReportGridAlignment alignment = ReportGridAlignment.Near, ReportGridFontStyle fstyle = ReportGridFontStyle.Regular, ReportGridCellStyles cstyle = ReportGridCellStyles.None)
        {
            Write(obj, alignment, fstyle, cstyle, SimulatorGridCellStyles.Normal);
        }

        public void Write(object obj, ReportGridAlignment alignment = ReportGridAlignment.General, ReportGridFontStyle fstyle = ReportGridFontStyle.Regular, ReportGridCellStyles cstyle = ReportGridCellStyles.None, SimulatorGridCellStyles dstyle = SimulatorGridCellStyles.Normal, Color? foreground = null, int? mergedcellcount = null, bool isformula = false)
        {
            if (sheet == null) AddTab();
            var cell = sheet.GetCell(row, column);
            cell.Value = obj;
            cell.IsFormula = isformula;
            if (obj is double || obj is float || obj is decimal)
                cell.FormatString = dstyle == SimulatorGridCellStyles.Percentage ? "0.00%" : (Precision > 0 ? "0." + new string('0', Precision) : "0");
            cell.Bold = fstyle == ReportGridFontStyle.Bold || cstyle == ReportGridCellStyles.Bold || cstyle == ReportGridCellStyles.ColumnHeader;
            cell.Italic = fstyle == ReportGridFontStyle.Italic;
            cell.Alignment = alignment == ReportGridAlignment.Left || alignment == ReportGridAlignment.Near ? HorizontalCellAlignment.Left
                : alignment == ReportGridAlignment.Center ? HorizontalCellAlignment.Center
                : alignment == ReportGridAlignment.Right ? HorizontalCellAlignment.Right : HorizontalCellAlignment.General;
            if (foreground.HasValue) cell.Color = (foreground.Value.R << 16) | (foreground.Value.G << 8) | foreground.Value.B;
            int span = Math.Max(1, mergedcellcount ?? 1);
            if (span > 1) sheet.MergeCells(row, column, column + span - 1);
            column += span;
        }

        /// <summary>Leaves the current cell empty.</summary>
        public void Write()
        {
            column++;
        }

        public void LineFeed(int iNumRows = 1)
        {
            row += iNumRows;
            column = 0;
        }

        public void FinishedWriting()
        {
        }

        public void SetCurrentSheet(string sheetname)
        {
            sheet = Workbook.Worksheets.FirstOrDefault(w => w.Name == sheetname);
            if (sheet == null) AddTab(sheetname);
        }

        /// <summary>0-based, as GetRow and GetColumn.</summary>
        public void SetPosition(int r, int c)
        {
            row = r;
            column = c;
        }

        public int GetRow() { return row; }
        public int GetColumn() { return column; }
    }

    static class SimulatorReportGridExtensions
    {
        /// <summary>The sensitivity report's form of ISimulatorReportGrid.Write, by its own argument names.</summary>
        public static void Write(this ISimulatorReportGrid report, object obj, ReportGridAlignment alignment = ReportGridAlignment.General, ReportGridFontStyle fontStyle = ReportGridFontStyle.Regular, ReportGridCellStyles cellStyles = ReportGridCellStyles.None, SimulatorGridCellStyles gridCellStyle = SimulatorGridCellStyles.Normal, Color? foregroundColor = null, int? span = null)
        {
            report.Write(obj, alignment, fontStyle, cellStyles, gridCellStyle, foregroundColor, span);
        }
    }
}
