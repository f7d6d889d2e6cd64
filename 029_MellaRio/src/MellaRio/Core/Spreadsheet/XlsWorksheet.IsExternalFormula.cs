// Written from its callers: XlsShape.ComputeTopOrBottomCoordinate (RowHeightHelper, the
// pixel height of the rows above a row while the book loads), XlsRange.HasExternalFormula (IsExternalFormula: the
// cell's formula refers to a sheet of another book) and the xlsx sheet-view readers BorderReader/WorksheetReader4
// (Selections: the sheet's SELECTION records as read), XlsWorksheetCollection.ShowRow/ShowColumn (a row or
// column hidden or shown, as IsRowVisible and GetColumnWidthPixels read it), XlsWorksheetCollection.SetRowHeightAll
// (InnerSetRowHeight joined to SetRowHeight) and PivotCacheWriter2 (MigrantRange: one cell object of the sheet moved
// from cell to cell, MigratedRange as SheetImageRenderer.2 makes it).
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        private RowHeightTotals m_rowHeightHelper;
        private List<SelectionRecord> m_selections;
        private MigratedRange m_migrantRange;

        internal IMigrantRange MigrantRange
        {
            get
            {
                if (m_migrantRange == null)
                    m_migrantRange = new MigratedRange((AppHost)AppImplementation, this);
                return m_migrantRange;
            }
        }

        internal RowHeightTotals RowHeightHelper
        {
            get
            {
                if (m_rowHeightHelper == null)
                    m_rowHeightHelper = new RowHeightTotals(this);
                return m_rowHeightHelper;
            }
        }

        internal List<SelectionRecord> Selections
        {
            get
            {
                if (m_selections == null)
                    m_selections = new List<SelectionRecord>();
                return m_selections;
            }
        }

        // True when the cell's formula (its array's formula for a cell of an array formula) has a 3D reference
        // through an EXTERNSHEET entry of another book (row, column 1-based).
        internal bool IsExternalFormula(int row, int column)
        {
            ArrayFormulaRecord array = CellRecords.GetArrayRecord(row, column);
            Ptg[] tokens = array != null ? array.GetFormulaTokens() : CellRecords.Table.GetFormulaTokens(row, column);
            if (tokens == null)
                return false;
            for (int i = 0; i < tokens.Length; i++)
            {
                // The 3D tokens (Reference3dToken, Area3DPtg) carry the EXTERNSHEET index.
                ExternalReferencePtg reference = tokens[i] as ExternalReferencePtg;
                if (reference != null && ParentWorkbook.IsExternalReference(reference.Identifier))
                    return true;
            }
            return false;
        }

        // A row (1-based) shown or hidden: the row's zero-height flag, the row stored when it was not.
        internal void ShowRow(int row, bool visible)
        {
            RecordTableWriter storage = CellRecords.Table.GetOrCreate(row - 1, DefaultPrintRowHeight, true, ParentWorkbook.Version);
            storage.HasZeroHeight = !visible;
        }

        // A column (1-based) shown or hidden: its COLINFO hidden flag; a column without one gets one of the default
        // width and format (as SetColumnWidth makes it), so that showing it again gives the default width back.
        internal void ShowColumn(int column, bool visible)
        {
            if (column < 1 || column > ParentWorkbook.MaxColumnCount)
                throw new System.ArgumentOutOfRangeException("column");
            ColumnInfoRecord info = ColumnInformation[column];
            if (info == null)
            {
                if (visible)
                    return;
                info = (ColumnInfoRecord)RecordFactory.CreateRecord(TBIFFRecord.ColumnInfo);
                info.SetFirstColumn((ushort)(column - 1));
                info.SetLastColumn((ushort)(column - 1));
                info.SetFormatIndex((ushort)ParentWorkbook.DefaultXFIndex);
                info.SetWidth((ushort)System.Math.Round(ParentWorkbook.WidthToFileWidth(DefaultColumnWidth) * 256));
                ColumnInformation[column] = info;
            }
            info.SetHidden(!visible);
        }

        // Pixel height of rows 1..row summed (0 for row 0), as the sheet's GetRowHeightPixels gives each row.
        internal class RowHeightTotals
        {
            private readonly XlsWorksheet m_sheet;

            internal RowHeightTotals(XlsWorksheet sheet)
            {
                m_sheet = sheet;
            }

            internal int GetTotalHeight(int row)
            {
                int total = 0;
                for (int i = 1; i <= row; i++)
                    total += m_sheet.GetRowHeightPixels(i);
                return total;
            }
        }
    }
}
