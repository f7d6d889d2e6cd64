/*
 * Stores a tint as an integer raw scale, where 100000 means 100 percent, plus a duration in
 * milliseconds and a color style set. The getters and setters convert between the raw scale, a
 * whole percent and a 0 to 1 tint, and CellColor wraps the styles for the owner's workbook.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class ColorTint {
    private DataPointCollection owner;
    private int milliseconds;
    internal ColorValue2 Styles;
    private int rawScale = 100000;

    internal ColorTint(DataPointCollection owner) {
        this.owner = owner;
        Styles = new ColorValue2(true);
    }

    public double GetSeconds() {
        return milliseconds / 1000d;
    }

    public void SetSeconds(double value) {
        // Adding 0.5 before the cast rounds non-negative values, so 0.0016 seconds becomes 2.
        milliseconds = (int)(value * 1000d + 0.5);
    }

    public CellsColor CellColor {
        get {
            Workbook2 workbook = owner.Owner.context;
            CellsColor color = new CellsColor(workbook);
            color.bagm = Styles;
            return color;
        }
    }

    internal int GetRawScale() {
        return rawScale;
    }

    internal void SetRawScale(int value) {
        rawScale = value;
    }

    internal int GetPercent() {
        // Integer division drops the remainder, so 45500 gives 45.
        return rawScale / 1000;
    }

    internal void SetPercent(int value) {
        rawScale = value * 1000;
    }

    public double GetTint() {
        // The tint is the complement of the percent: the default 100000 gives tint 0, and 25000
        // gives 0.75.
        return Math.Round((100 - GetPercent()) / 100d, 2);
    }

    public void SetTint(double value) {
        if (value < 0d || value > 1d)
            throw new CriteriaException(StatusCode.InvalidArgument, "");
        // A tint of 0.5 stores percent 50, raw scale 50000; the cast truncates below hundredths.
        int percent = 100 - (int)(value * 100d);
        SetPercent(percent);
    }

    internal void CopyFrom(ColorTint source) {
        rawScale = source.rawScale;
        Styles.CopyFrom(source.Styles);
        milliseconds = source.milliseconds;
    }
}
