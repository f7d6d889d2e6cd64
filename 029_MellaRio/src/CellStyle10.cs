/*
 * Decides whether a cell's formatting matches a format picked by index from the workbook's format
 * table, and resolves that format's color into a stored palette value. MatchesRange looks up the
 * expected format by columnIndex and the cell's actual format, then compares them in one of two
 * ways chosen by the visible flag: pattern kind plus FillProps and amhr, or the actual format's
 * Rules() data against the expected FillProps. Resolve copies FillProps or amhr from the indexed
 * format into palette, and GetColor turns palette into a Color through the workbook's rgl() table.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class CellStyle10
{
    private StyleEntry2 owner;
    private int columnIndex;
    private bool visible = true;
    private ColorValue2 palette = new ColorValue2(false);

    internal CellStyle10(StyleEntry2 owner)
    {
        this.owner = owner;
    }

    internal bool MatchesRange(Cell cell, int row, int column)
    {
        Worksheet2 sheet = this.owner.Owner().Owner().Sheet;
        WorkbookContext workbook = sheet.Records();
        // An index outside the format table disables the filter and lets every cell pass; the
        // upper test uses >= Count, so index Count itself does not reach the lookup.
        if (this.columnIndex < 0 || this.columnIndex >= workbook.rgy().Count)
        {
            return true;
        }
        CellFormat7 expected = workbook.rgy().adrv(this.columnIndex);
        CellFormat7 actual = null;
        // A result of -1 from this lookup means no indexed format, so the workbook-wide format
        // from rhx() is compared instead.
        int index = sheet.Context().MeasureHeight(cell, 0, 0);
        if (index != -1)
        {
            actual = workbook.rhb(index);
        }
        else
        {
            actual = workbook.rhx();
        }
        if (this.visible)
        {
            // None needs the actual pattern to be None too, and Solid also needs equal FillProps.
            // Any other pattern falls through to the checks below, which also require equal amhr.
            switch (expected.PatternKind())
            {
                case FillPattern3.None:
                    return actual.PatternKind() == FillPattern3.None;
                case FillPattern3.Solid:
                    if (actual.PatternKind() != FillPattern3.Solid)
                    {
                        return false;
                    }
                    return actual.FillProps.IsEqualTo(expected.FillProps, workbook.rgl(), workbook.rgl());
            }
            if (actual.PatternKind() != expected.PatternKind())
            {
                return false;
            }
            if (!actual.FillProps.IsEqualTo(expected.FillProps, workbook.rgl(), workbook.rgl()))
            {
                return false;
            }
            return actual.amhr.IsEqualTo(expected.amhr, workbook.rgl(), workbook.rgl());
        }
        if (expected.FillProps.IsSystem())
        {
            System.Drawing.Color color = actual.Rules().Color();
            // The mask 16777215 (0xFFFFFF) keeps the RGB bits and drops alpha, so any fully black
            // color matches: ARGB 0xFF000000 masks to 0.
            return (color.ToArgb() & 16777215) == 0;
        }
        return actual.Rules().formatData.IsEqualTo(expected.FillProps, workbook.rgl(), workbook.rgl());
    }

    /// <summary>
    /// Only the flag and the index are copied; palette keeps its current value until Resolve runs
    /// again.
    /// </summary>
    internal void CopyFrom(CellStyle10 source, bool deep)
    {
        this.visible = source.visible;
        this.columnIndex = source.columnIndex;
    }

    [SpecialName]
    public bool Visible()
    {
        return this.visible;
    }

    [SpecialName]
    public void Visible(bool value)
    {
        this.visible = value;
    }

    [SpecialName]
    internal int ColumnIndex()
    {
        return this.columnIndex;
    }

    [SpecialName]
    internal void ColumnIndex(int value)
    {
        this.columnIndex = value;
    }

    [SpecialName]
    internal ColorValue2 Palette()
    {
        return this.palette;
    }

    [SpecialName]
    internal void Palette(ColorValue2 value)
    {
        this.palette = value;
    }

    public Color GetColor(WorkbookContext workbook)
    {
        return this.palette.ResolveColor(workbook.rgl());
    }

    [SpecialName]
    internal bool HasColumn()
    {
        // True for any index of 1 or below: -3, 0 and 1 give true, and 2 gives false.
        return this.columnIndex <= 0 || this.columnIndex == 1;
    }

    internal void Resolve(WorkbookContext workbook)
    {
        // When HasColumn is true, palette is left as it was.
        if (this.HasColumn())
        {
            return;
        }
        CellFormat7 format = workbook.rgy().adrv(this.columnIndex);
        if (this.visible)
        {
            this.palette = format.FillProps;
            return;
        }
        this.palette = format.amhr;
    }
}
