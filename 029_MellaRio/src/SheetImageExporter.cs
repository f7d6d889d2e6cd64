/*
 * Keeps a cell range, given as a formula, together with a start anchor row and column, and renders
 * that range through EmfWriter to a bitmap, a file or a stream. Setting PageName parses and
 * recalculates a new range and rejects shapes it does not accept. Before writing, the exporters
 * turn the anchor into offsets through the workbook's ardu(). The shift methods keep the anchor
 * and the range in step when rows or columns are inserted or deleted, and CopyFrom duplicates
 * another instance into this context.
 */
using System.Drawing;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Converter.Spreadsheet;

internal class SheetImageExporter
{
    private WorkbookContext3 context;
    private CellRangeFormula rangeFormula;
    private int startRow;
    private short startColumn;

    internal SheetImageExporter(WorkbookContext3 context)
    {
        this.context = context;
    }

    internal CellRangeFormula GetPageData()
    {
        return this.rangeFormula;
    }

    public string PageName
    {
        get
        {
            if (this.rangeFormula == null)
            {
                return null;
            }

            return ValueConverter4.adtq(this.rangeFormula.Formula);
        }
        set
        {
            int key = 12;
            // Each assignment replaces the previous range with a newly parsed one. The field is
            // set before the checks run, so a rejected value still leaves the new range stored.
            WorkbookContext workbook = this.context.atdt().myk().aeyg();
            this.rangeFormula = new CellRangeFormula(workbook);
            this.rangeFormula.Formula = value;
            this.rangeFormula.Recalculate();
            // A range spanning several columns must sit on a single row and have IsDirty equal to
            // IsLoaded. A single-column range instead needs IsReady equal to IsEmpty. Any other
            // combination throws FormulaException3 with InvalidArgument.
            if (this.rangeFormula.FirstColumn != this.rangeFormula.LastColumn)
            {
                if (this.rangeFormula.FirstRow != this.rangeFormula.LastRow)
                {
                    throw new FormulaException3(ErrorCode.InvalidArgument, ExcelStyle.CellsColor.b("", key));
                }

                if (this.rangeFormula.IsDirty != this.rangeFormula.IsLoaded)
                {
                    throw new FormulaException3(ErrorCode.InvalidArgument, ExcelStyle.CellsColor.b("", key));
                }
            }
            else if (this.rangeFormula.IsReady != this.rangeFormula.IsEmpty)
            {
                throw new FormulaException3(ErrorCode.InvalidArgument, ExcelStyle.CellsColor.b("", key));
            }
        }
    }

    internal FormatToken[] GetCells()
    {
        if (this.rangeFormula != null)
        {
            return this.rangeFormula.GetCells();
        }

        return null;
    }

    public int StartRow
    {
        get
        {
            return this.startRow;
        }
        internal set
        {
            this.startRow = value;
        }
    }

    public int StartColumn
    {
        get
        {
            return this.startColumn;
        }
        internal set
        {
            // The cast keeps only the low 16 bits, so values outside the short range wrap.
            this.startColumn = (short) value;
        }
    }

    public Bitmap ToBitmap(ConverterSetting setting)
    {
        WorkbookContext workbook = this.context.atdt().myk().aeyg();
        // The column and row offsets of the anchor cell come from the workbook's ardu() and are
        // handed to EmfWriter.wet together with this exporter.
        int columnOffset = workbook.ardu().xlk((int) this.startColumn);
        int rowOffset = workbook.ardu().xlq(this.startRow);
        return EmfWriter.wet(setting, this.context.atdt(), this, columnOffset, rowOffset);
    }

    public void SaveToFile(string fileName, ConverterSetting setting)
    {
        // Only this overload substitutes a default ConverterSetting for null; ToBitmap and
        // SaveToStream pass the argument on as given.
        if (setting == null)
        {
            setting = new ConverterSetting();
        }

        WorkbookContext workbook = this.context.atdt().myk().aeyg();
        int columnOffset = workbook.ardu().xlk((int) this.startColumn);
        int rowOffset = workbook.ardu().xlq(this.startRow);
        EmfWriter.wet(fileName, setting, this.context.atdt(), this, columnOffset, rowOffset);
    }

    public void SaveToStream(Stream stream, ConverterSetting setting)
    {
        WorkbookContext workbook = this.context.atdt().myk().aeyg();
        int columnOffset = workbook.ardu().xlk((int) this.startColumn);
        int rowOffset = workbook.ardu().xlq(this.startRow);
        EmfWriter.wet(stream, setting, this.context.atdt(), this, columnOffset, rowOffset);
    }

    internal bool IsInBounds(CellRange5 range)
    {
        if (this.startRow < range.afra || this.startRow > range.lastColumn)
        {
            return false;
        }

        if (this.startColumn < range.afrc || this.startColumn > range.afrd)
        {
            return false;
        }

        return true;
    }

    internal bool TryShiftRows(Worksheet2 sheet, int index, int count, bool shiftAnchor)
    {
        // A negative count deletes -count rows starting at index. For index 5 and count -3, rows 5
        // to 7 go, so an anchor on row 6 reports true at once.
        if (count < 0 && this.startRow >= index && this.startRow < index - count)
        {
            return true;
        }

        int oldRow = this.startRow;
        if (shiftAnchor && this.startRow >= index)
        {
            this.startRow += count;
        }

        int newRow = this.startRow;
        // A range on another sheet keeps its rows, although the anchor has already moved.
        // rangeFormula must be set by this point, since it is dereferenced here.
        if (!this.rangeFormula.SheetName.Equals(sheet.xkq().arec()))
        {
            return false;
        }

        // Returns true when the whole range falls inside the deleted band. With a positive count,
        // index - count is below index, so this never holds.
        if (this.rangeFormula.FirstRow >= index && this.rangeFormula.LastRow < index - count)
        {
            return true;
        }

        // Both bounds move by count whatever their position relative to index, and then the
        // formula bytes are rewritten using the old and new anchor rows.
        this.rangeFormula.FirstRow += count;
        this.rangeFormula.LastRow += count;
        if (this.rangeFormula.FormulaBytes != null)
        {
            ArrayUtil.actk(sheet.xkq(), shiftAnchor, index, count, oldRow, newRow, -1, -1, this.rangeFormula.FormulaBytes);
        }

        return false;
    }

    internal bool TryShiftColumns(Worksheet2 sheet, int index, int count, bool shiftAnchor)
    {
        if (count < 0 && this.startColumn >= index && this.startColumn < index - count)
        {
            return true;
        }

        int oldColumn = this.startColumn;
        if (shiftAnchor && this.startColumn >= index)
        {
            this.startColumn += (short) count;
        }

        int newColumn = this.startColumn;
        if (!this.rangeFormula.SheetName.Equals(sheet.xkq().arec()))
        {
            return false;
        }

        if (this.rangeFormula.FirstColumn >= index && this.rangeFormula.LastColumn < index - count)
        {
            return true;
        }

        this.rangeFormula.FirstColumn += count;
        this.rangeFormula.LastColumn += count;
        if (this.rangeFormula.FormulaBytes != null)
        {
            ArrayUtil.acti(sheet.xkq(), shiftAnchor, index, count, oldColumn, newColumn, -1, -1, this.rangeFormula.FormulaBytes);
        }

        return false;
    }

    internal void CopyFrom(SheetImageExporter source, CopyOptions options)
    {
        // The anchor is copied even when the source has no range; in that case this instance keeps
        // whatever range it already had.
        this.startColumn = source.startColumn;
        this.startRow = source.startRow;
        if (source.rangeFormula == null)
        {
            return;
        }

        this.rangeFormula = new CellRangeFormula(this.context.atdr());
        // With axcr set, the raw formula bytes are cloned from the source context's atds() to this
        // one's without reparsing. Otherwise, assigning PageName reparses and validates the text
        // and replaces the range just created.
        if (options.axcr)
        {
            this.rangeFormula.FormulaBytes = FormulaSerializer.CloneFormulaBytes(source.context.atds(), this.context.atds(), source.rangeFormula.FormulaBytes, -1, 0, 0);
            return;
        }

        this.PageName = source.PageName;
    }
}
