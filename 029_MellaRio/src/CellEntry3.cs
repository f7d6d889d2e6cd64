/*
 * Holds a cell's fill settings (background color, foreground color and pattern name) and moves
 * them between itself and a CellFormat7. Read copies both colors from the format, replaces a
 * system color with an indexed code, and turns the pattern kind into its text name. Write pushes
 * back only the values that are set and marks each written color as modified. IsSame compares two
 * entries field by field.
 */
using System;
internal class CellEntry3
{
    internal ColorValue2 BackgroundColor = new ColorValue2(false);
    internal ColorValue2 ForegroundColor = new ColorValue2(false);
    internal string Pattern;

    /// <summary>
    /// Two null entries count as the same, and a null entry never matches a non-null one.
    /// </summary>
    internal static bool IsSame(CellEntry3 first, CellEntry3 second)
    {
        if (first == null)
        {
            return second == null;
        }
        if (second == null)
        {
            return false;
        }
        if (first.BackgroundColor.IsDifferentFrom(second.BackgroundColor))
        {
            return false;
        }
        if (first.ForegroundColor.IsDifferentFrom(second.ForegroundColor))
        {
            return false;
        }
        return first.Pattern.Equals(second.Pattern);
    }

    internal static CellEntry3 Read(CellFormat7 format)
    {
        CellEntry3 entry = new CellEntry3();
        entry.ForegroundColor.CopyFrom(format.ForeColorProps);
        // A system color is replaced by the format's indexed font color code, so the entry holds a
        // concrete indexed value.
        if (format.ForeColorProps.IsSystem())
        {
            entry.ForegroundColor.SetColor(FormulaErrorKind.Indexed, format.FontColorCode());
        }
        entry.BackgroundColor.CopyFrom(format.FillProps);
        if (format.FillProps.IsSystem())
        {
            entry.BackgroundColor.SetColor(FormulaErrorKind.Indexed, format.BackColorCode());
        }
        entry.Pattern = EnumTextConverter2.ToFieldName(format.PatternKind());
        return entry;
    }

    internal void Write(CellFormat7 format)
    {
        // A null or empty pattern leaves the format's pattern kind unchanged.
        if ((this.Pattern != null) && (this.Pattern.Length > 0))
        {
            format.PatternKind(EnumTextConverter2.ParseFieldKind(this.Pattern));
        }
        // System colors are skipped, so the format keeps its own fill color and is not marked
        // modified.
        if (!this.BackgroundColor.IsSystem())
        {
            format.FillProps.CopyFrom(this.BackgroundColor);
            format.SetModified(RecordKind4.FillBackColor);
        }
        if (!this.ForegroundColor.IsSystem())
        {
            format.ForeColorProps.CopyFrom(this.ForegroundColor);
            format.SetModified(RecordKind4.FillForeColor);
        }
    }
}
