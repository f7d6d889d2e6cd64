/*
 * Extends the report grid with a Write call that places a value with optional alignment, font,
 * cell style, percentage style, colour, merge span or formula flag. It adds sheet selection and
 * row/column position getters and a setter.
 */
using System;
using System.Windows.Media;
using BRASATEC.Analysis;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal interface ISimulatorReportGrid : IReportGrid
    {
        void Write(Object obj, ReportGridAlignment alignment = ReportGridAlignment.General, ReportGridFontStyle fstyle = ReportGridFontStyle.Regular, ReportGridCellStyles cstyle = ReportGridCellStyles.None, SimulatorGridCellStyles dstyle = SimulatorGridCellStyles.Normal, Color? foreground = null, int? mergedcellcount = null, bool isformula = false);
        
        void SetCurrentSheet(string sheetname);
        void SetPosition(int r, int c);
        int GetRow();
        int GetColumn();
    }

    internal enum SimulatorGridCellStyles : int
    {
        Normal = 0,
        Percentage = 1,
    }
}
