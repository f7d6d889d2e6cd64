/// <summary>
/// Holds a foreground color, a background color and an alpha value for an owner object, resolving
/// colors through the workbook. Setting either color by RGB, or replacing the foreground through
/// ForeCellsColor, calls mul on the owner when it is an Animator. Alpha is kept in thousandths of a
/// percent, and AlphaPercent and Transparency both read and write that one field. CopyFrom takes
/// another record's values and turns its theme colors into RGB when that record belongs to a
/// different workbook.
/// </summary>
class AlignmentRecord
{
    private object parent;
    internal Workbook3 workbook;
    internal ColorSpec foreColor = new ColorSpec(true);
    internal ColorSpec backColor = new ColorSpec(true);
    private int alpha = 100000;
    internal AlignmentRecord(object A_0, Workbook3 A_1)
    {
        parent = A_0;
        workbook = A_1;
    }
    public System.Drawing.Color ForeColor
    {
        get
        {
            return foreColor.ToColor(workbook);
        }
        set
        {
            foreColor.SetMode(ColorMode.Rgb, value.ToArgb());
            if (parent is Animator)
            {
                Animator a = (Animator) parent;
                a.mul();
            }
        }
    }
    public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor ForeCellsColor
    {
        get
        {
            return new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(workbook, foreColor);
        }
        set
        {
            foreColor = value.baef;
            if (parent is Animator)
            {
                Animator a = (Animator) parent;
                a.mul();
            }
        }
    }
    internal System.Drawing.Color BackColor
    {
        get
        {
            return backColor.ToColor(workbook);
        }
        set
        {
            backColor.SetMode(ColorMode.Rgb, value.ToArgb());
            if (parent is Animator)
            {
                Animator a = (Animator) parent;
                a.mul();
            }
        }
    }
    internal int Alpha
    {
        get
        {
            return alpha;
        }
        set
        {
            alpha = value;
        }
    }
    internal int AlphaPercent
    {
        get
        {
            // Integer division truncates, so 55500 gives 55.
            return alpha / 1000;
        }
        set
        {
            alpha = value * 1000;
        }
    }
    public double Transparency
    {
        get
        {
            // For example, alpha 75000 gives percent 75, so transparency is (100 - 75) / 100 =
            // 0.25.
            return System.Math.Round((100 - AlphaPercent) / 100d, 2);
        }
        set
        {
            if (value < 0 || value > 1) throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            // For example, 0.3 gives 100 - 30 = 70, stored as alpha 70000; the cast truncates
            // toward zero.
            int v = 100 - (int) (value * 100d);
            AlphaPercent = v;
        }
    }
    internal void CopyFrom(AlignmentRecord A_0)
    {
        alpha = A_0.alpha;
        // A theme color is looked up in its own workbook, so it is copied as-is only when both
        // records share the same workbook instance; otherwise it is resolved to RGB first.
        if (A_0.foreColor.Mode() != ColorMode.Theme || (object) A_0.workbook == (object) workbook)
            foreColor.CopyFrom(A_0.foreColor);
        else
            foreColor.SetMode(ColorMode.Rgb, A_0.foreColor.ToRgb(A_0.workbook));
        if (A_0.backColor.Mode() != ColorMode.Theme || (object) A_0.workbook == (object) workbook)
            backColor.CopyFrom(A_0.backColor);
        else
            backColor.SetMode(ColorMode.Rgb, A_0.backColor.ToRgb(A_0.workbook));
    }
}
