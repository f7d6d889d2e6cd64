/*
 * Ties one cell position (row and column) on a sheet to a CellRecordTable parsed from formula
 * text, and renders that cell as an image through RangeImageExporter. The exporter is given the
 * column width in pixels and the row height in twips, both taken from the workbook's sheet data
 * writer. SetTableName accepts a formula only if the table and its source both span a single
 * column, or both span a single row. InsertRows and InsertColumns shift the position and the table
 * bounds when rows or columns are inserted or deleted, and return true when the object should be
 * removed. SetTableName or CopyFrom must set the table before InsertRows or InsertColumns is
 * called, because those two use it without a null check.
 */
using System;
using Spire.License;
using MellaRio.Base;
using MellaRio.Base.Drawing;
using MellaRio.Base.Exceptions;
using MellaRio.Core;
using MellaRio.Core.Converter.Exporting;
using MellaRio.Core.IO;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Biff12;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.HtmlParser;

internal class RangeImage
{
    private CellRangeCollection2 owner;
    /// <summary>
    /// Null until SetTableName or CopyFrom sets it; TableName and GetRecords then return null.
    /// </summary>
    private CellRecordTable table;
    private int row;
    /// <summary>
    /// Kept as a short, so SetColumn truncates larger values.
    /// </summary>
    private short column;

    internal RangeImage(CellRangeCollection2 A_0)
    {
        this.owner = A_0;
    }

    internal CellRecordTable GetTable()
    {
        return this.table;
    }

    public string TableName()
    {
        if (this.table != null)
        {
            return CellTokenMapper.NormalizeFormula(this.table.GetFormula());
        }
        else
        {
            return null;
        }
    }

    public void SetTableName(string A_0)
    {
        SheetContext a;

        // A new table replaces any earlier one before validation, so after a throw this field
        // holds the rejected table.
        a = this.owner.Owner().GetWorkbook().GetSheetContext();
        this.table = new CellRecordTable(a);
        this.table.SetFormula(A_0);
        this.table.Parse();

        // If the parsed range is one column wide, for example FirstColumn = LastColumn = 2, its
        // source must also be one column wide. Otherwise the range and its source must each be one
        // row high, or a RecordException with InvalidReference is thrown.
        if (this.table.FirstColumn == this.table.LastColumn)
        {
            if (this.table.SourceFirstColumn != this.table.SourceLastColumn)
            {
                throw new RecordException(ErrorCode.InvalidReference, "");
            }
        }
        else
        {
            if (this.table.FirstRow != this.table.LastRow)
            {
                throw new RecordException(ErrorCode.InvalidReference, "");
            }

            if (this.table.SourceFirstRow != this.table.SourceLastRow)
            {
                throw new RecordException(ErrorCode.InvalidReference, "");
            }
        }
    }

    internal CellDescriptor[] GetRecords()
    {
        if (this.table != null)
        {
            return this.table.GetDataPoints();
        }
        else
        {
            return null;
        }
    }

    public int Row()
    {
        return this.row;
    }

    internal void SetRow(int A_0)
    {
        this.row = A_0;
    }

    public int Column()
    {
        return this.column;
    }

    /// <summary>
    /// The setting must not be null, because RenderBitmap reads its ImageFormat; unlike SaveToFile,
    /// this method supplies no default.
    /// </summary>
    public System.Drawing.Bitmap ToBitmap(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting A_0)
    {
        SheetContext a = this.owner.Owner().GetWorkbook().GetSheetContext();
        int b = a.GetDataWriter().GetColumnWidthPixels(this.column);
        int c = a.GetDataWriter().GetRowHeightTwips(this.row);

        return RangeImageExporter.RenderBitmap(A_0, this.owner.Owner(), this, b, c);
    }

    public void SaveToFile(string A_0, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting A_1)
    {
        SheetContext a;
        int b;
        int c;

        // A null setting is replaced by a default one here.
        if (A_1 == null)
        {
            A_1 = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }

        a = this.owner.Owner().GetWorkbook().GetSheetContext();
        b = a.GetDataWriter().GetColumnWidthPixels(this.column);
        c = a.GetDataWriter().GetRowHeightTwips(this.row);

        RangeImageExporter.WriteImageFileWithSettings(A_0, A_1, this.owner.Owner(), this, b, c);
    }

    /// <summary>
    /// A null setting is passed through; WriteImageStream reads it only when the stream is
    /// non-null.
    /// </summary>
    public void SaveToStream(System.IO.Stream A_0, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting A_1)
    {
        SheetContext a = this.owner.Owner().GetWorkbook().GetSheetContext();
        int b = a.GetDataWriter().GetColumnWidthPixels(this.column);
        int c = a.GetDataWriter().GetRowHeightTwips(this.row);

        RangeImageExporter.WriteImageStream(A_0, A_1, this.owner.Owner(), this, b, c);
    }

    internal void SetColumn(int A_0)
    {
        this.column = (short)A_0;
    }

    internal bool Contains(CellRange7 A_0)
    {
        if (this.column <= A_0.EndColumn &&
            this.column >= A_0.EndRow &&
            this.row <= A_0.StartColumn &&
            this.row >= A_0.StartRow)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A_1 is the first affected row, A_2 the count (negative for deletion), and A_3 says whether
    /// this object's own row moves. Deleting rows covers the band from A_1 to A_1 - A_2, excluding
    /// the end. For example, A_1 = 5 and A_2 = -3 removes rows 5 to 7, so a row of 6 returns true.
    /// For an insertion the band is empty, so only a deletion can return true.
    /// </summary>
    internal bool InsertRows(SheetDataWriter A_0, int A_1, int A_2, bool A_3)
    {
        int a;
        int b;

        if (A_2 < 0 && this.row >= A_1 && this.row < A_1 - A_2)
        {
            return true;
        }

        // The old and new rows are both recorded so BinaryFieldCodec can update the formula data
        // relative to the move.
        a = this.row;

        if (A_3 && this.row >= A_1)
        {
            this.row += A_2;
        }

        b = this.row;

        // A table on another sheet keeps its bounds and its formula data.
        if (!this.table.SheetName.Equals(A_0.GetOptions().GetSheetName()))
        {
            return false;
        }

        // The table is reported for removal only when all of its rows lie inside the deleted band;
        // otherwise its bounds shift by A_2.
        if (this.table.FirstRow >= A_1 && this.table.LastRow < A_1 - A_2)
        {
            return true;
        }

        this.table.FirstRow += A_2;
        this.table.LastRow += A_2;

        if (this.table.FormulaData != null)
        {
            BinaryFieldCodec.WriteFields(A_0.GetOptions(), A_3, A_1, A_2, a, b, -1, -1, this.table.FormulaData);
        }

        return false;
    }

    /// <summary>
    /// Mirrors InsertRows for columns, but updates the formula data with
    /// BinaryFieldCodec.WriteFieldsChecked.
    /// </summary>
    internal bool InsertColumns(SheetDataWriter A_0, int A_1, int A_2, bool A_3)
    {
        int a;
        int b;

        if (A_2 < 0 && this.column >= A_1 && this.column < A_1 - A_2)
        {
            return true;
        }

        a = this.column;

        if (A_3 && this.column >= A_1)
        {
            this.column += (short)A_2;
        }

        b = this.column;

        if (!this.table.SheetName.Equals(A_0.GetOptions().GetSheetName()))
        {
            return false;
        }

        if (this.table.FirstColumn >= A_1 && this.table.LastColumn < A_1 - A_2)
        {
            return true;
        }

        this.table.FirstColumn += A_2;
        this.table.LastColumn += A_2;

        if (this.table.FormulaData != null)
        {
            BinaryFieldCodec.WriteFieldsChecked(A_0.GetOptions(), A_3, A_1, A_2, a, b, -1, -1, this.table.FormulaData);
        }

        return false;
    }

    /// <summary>
    /// If the source has no table, this object's current table is kept.
    /// </summary>
    internal void CopyFrom(RangeImage A_0, CopyOptions A_1)
    {
        this.column = A_0.column;
        this.row = A_0.row;

        if (A_0.table != null)
        {
            this.table = new CellRecordTable(this.owner.Sheet());

            // When formulas are copied, the formula data is converted from the source owner's
            // StyleInfo to this owner's. Otherwise the source's normalized formula text is parsed
            // again through SetTableName, which replaces the table created above and can throw.
            if (A_1.CopyFormulas == true)
            {
                this.table.FormulaData = FormulaCodec.ExtractRange(
                    A_0.owner.StyleInfo(),
                    this.owner.StyleInfo(),
                    A_0.table.FormulaData,
                    -1,
                    0,
                    0);
            }
            else
            {
                this.SetTableName(A_0.TableName());
            }
        }
    }
}
