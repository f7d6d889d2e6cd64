/*
 * Maps a chart item's fill format to and from a fixed set of named presets and exposes numeric
 * accessors over it. Each preset fills one of two sub-formats: the one from GetProtection (length,
 * offset, width, capacity, threshold, index, order, border, spacing) or the one from GetPatterns
 * (three margins and a raw width). DetectKind compares the current values against the same
 * argument lists that ApplyKind writes, so SetKind followed by GetKind returns the same kind only
 * while both lists agree. Getters prefer the protection sub-format over the patterns one. The
 * range-checked setters first call EnsureFormat, which creates a default protection sub-format
 * when neither exists, and then write to whichever sub-formats are present.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class FrameFormat2
{
    /// <summary>
    /// The wrapped chart item. Every read and write goes through it, and the constructor does not
    /// check it for null.
    /// </summary>
    private ChartItem item;

    internal FrameFormat2(ChartItem item)
    {
        this.item = item;
    }

    /// <summary>
    /// Recomputes the preset from the current values on each call; nothing is cached.
    /// </summary>
    public ColumnDataType GetKind()
    {
        return DetectKind();
    }

    /// <summary>
    /// ApplyTo runs after the preset is written, including for Custom, which writes nothing.
    /// </summary>
    public void SetKind(ColumnDataType value)
    {
        ApplyKind(value);
        item.ApplyTo();
    }

    /// <summary>
    /// Returns None when there is no fill format or when neither sub-format exists. Protection
    /// presets are tried first. If protection exists, matches none and there are no patterns, the
    /// result is Custom. If both exist and protection matches none, the patterns presets decide,
    /// falling back to Custom.
    /// </summary>
    private ColumnDataType DetectKind()
    {
        ChartFillFormat format = item.GetFillFormat();
        if (format == null)
        {
            return ColumnDataType.None;
        }
        CellFormat10 protection = format.GetProtection();
        CellStyle5 patterns = format.GetPatterns();
        if (protection == null && patterns == null)
        {
            return ColumnDataType.None;
        }

        // The first full match wins, so the order of these rows matters only if two of them become
        // identical.
        if (protection != null)
        {
            if (MatchesProtection(protection, 50800, 38100, 2700000, 100000, 100000, 0, 0, RangeFlags.TopLeft, 40000))
                return ColumnDataType.OuterDiagonalBottomRight;
            if (MatchesProtection(protection, 50800, 38100, 5400000, 100000, 100000, 0, 0, RangeFlags.Top, 40000))
                return ColumnDataType.OuterBottom;
            if (MatchesProtection(protection, 50800, 38100, 8100000, 100000, 100000, 0, 0, RangeFlags.TopRight, 40000))
                return ColumnDataType.OuterDiagonalBottomLeft;
            if (MatchesProtection(protection, 50800, 38100, 0, 100000, 100000, 0, 0, RangeFlags.Left, 40000))
                return ColumnDataType.OuterRight;
            if (MatchesProtection(protection, 63500, 0, 0, 102000, 102000, 0, 0, RangeFlags.Center, 40000))
                return ColumnDataType.OuterCenter;
            if (MatchesProtection(protection, 50800, 38100, 10800000, 100000, 100000, 0, 0, RangeFlags.Right, 40000))
                return ColumnDataType.OuterLeft;
            if (MatchesProtection(protection, 50800, 38100, 18900000, 100000, 100000, 0, 0, RangeFlags.BottomLeft, 40000))
                return ColumnDataType.OuterDiagonalTopRight;
            if (MatchesProtection(protection, 50800, 38100, 16200000, 100000, 100000, 0, 0, RangeFlags.Bottom, 40000))
                return ColumnDataType.OuterTop;
            if (MatchesProtection(protection, 50800, 38100, 13500000, 100000, 100000, 0, 0, RangeFlags.BottomRight, 40000))
                return ColumnDataType.OuterDiagonalTopLeft;
            // The perspective rows differ from the outer rows in threshold, index and spacing, for
            // example threshold 23000 and spacing 20000 against 100000 and 40000, so the two
            // groups cannot match the same values.
            if (MatchesProtection(protection, 76200, 0, 13500000, 100000, 23000, 1200000, 0, RangeFlags.BottomRight, 20000))
                return ColumnDataType.PerspectiveDiagonalUpperLeft;
            if (MatchesProtection(protection, 76200, 0, 18900000, 100000, 23000, -1200000, 0, RangeFlags.BottomLeft, 20000))
                return ColumnDataType.PerspectiveDiagonalUpperRight;
            if (MatchesProtection(protection, 152400, 317500, 5400000, 90000, -19000, 0, 0, RangeFlags.Bottom, 15000))
                return ColumnDataType.PerspectiveBelow;
            if (MatchesProtection(protection, 76200, 12700, 8100000, 100000, -23000, 800400, 0, RangeFlags.BottomRight, 20000))
                return ColumnDataType.PerspectiveDiagonalLowerLeft;
            if (MatchesProtection(protection, 76200, 12700, 2700000, 100000, -23000, -800400, 0, RangeFlags.BottomLeft, 20000))
                return ColumnDataType.PerspectiveDiagonalLowerRight;
        }

        // Reached when protection is absent or matched no preset.
        if (patterns == null)
        {
            return ColumnDataType.Custom;
        }
        // Only the three margins, a width of 50 and an Rgb colour of 0 are compared here; the raw
        // width is not.
        if (MatchesPatterns(patterns, 63500, 50800, 13500000))
            return ColumnDataType.InnerDiagonalTopLeft;
        if (MatchesPatterns(patterns, 63500, 50800, 16200000))
            return ColumnDataType.InnerTop;
        if (MatchesPatterns(patterns, 63500, 50800, 18900000))
            return ColumnDataType.InnerDiagonalTopRight;
        if (MatchesPatterns(patterns, 63500, 50800, 10800000))
            return ColumnDataType.InnerLeft;
        if (MatchesPatterns(patterns, 114300, 0, 0))
            return ColumnDataType.InnerCenter;
        if (MatchesPatterns(patterns, 63500, 50800, 0))
            return ColumnDataType.InnerRight;
        if (MatchesPatterns(patterns, 63500, 50800, 8100000))
            return ColumnDataType.InnerDiagonalBottomLeft;
        if (MatchesPatterns(patterns, 63500, 50800, 5400000))
            return ColumnDataType.InnerBottom;
        if (MatchesPatterns(patterns, 63500, 50800, 2700000))
            return ColumnDataType.InnerDiagonalBottomRight;
        return ColumnDataType.Custom;
    }

    /// <summary>
    /// Each case must use exactly the argument list of the matching DetectKind row, or the kind
    /// reads back as Custom. None clears the fill and Custom leaves the current values as they are.
    /// A value not listed falls through the switch and changes nothing.
    /// </summary>
    private void ApplyKind(ColumnDataType kind)
    {
        switch (kind)
        {
            case ColumnDataType.None:
                item.ClearFill();
                return;
            case ColumnDataType.Custom:
                return;
            case ColumnDataType.OuterDiagonalBottomRight:
                ApplyProtection(50800, 38100, 2700000, 100000, 100000, 0, 0, RangeFlags.TopLeft, 40000);
                return;
            case ColumnDataType.OuterBottom:
                ApplyProtection(50800, 38100, 5400000, 100000, 100000, 0, 0, RangeFlags.Top, 40000);
                return;
            case ColumnDataType.OuterDiagonalBottomLeft:
                ApplyProtection(50800, 38100, 8100000, 100000, 100000, 0, 0, RangeFlags.TopRight, 40000);
                return;
            case ColumnDataType.OuterRight:
                ApplyProtection(50800, 38100, 0, 100000, 100000, 0, 0, RangeFlags.Left, 40000);
                return;
            case ColumnDataType.OuterCenter:
                ApplyProtection(63500, 0, 0, 102000, 102000, 0, 0, RangeFlags.Center, 40000);
                return;
            case ColumnDataType.OuterLeft:
                ApplyProtection(50800, 38100, 10800000, 100000, 100000, 0, 0, RangeFlags.Right, 40000);
                return;
            case ColumnDataType.OuterDiagonalTopRight:
                ApplyProtection(50800, 38100, 18900000, 100000, 100000, 0, 0, RangeFlags.BottomLeft, 40000);
                return;
            case ColumnDataType.OuterTop:
                ApplyProtection(50800, 38100, 16200000, 100000, 100000, 0, 0, RangeFlags.Bottom, 40000);
                return;
            case ColumnDataType.OuterDiagonalTopLeft:
                ApplyProtection(50800, 38100, 13500000, 100000, 100000, 0, 0, RangeFlags.BottomRight, 40000);
                return;
            case ColumnDataType.InnerDiagonalTopLeft:
                ApplyPatterns(63500, 50800, 13500000);
                return;
            case ColumnDataType.InnerTop:
                ApplyPatterns(63500, 50800, 16200000);
                return;
            case ColumnDataType.InnerDiagonalTopRight:
                ApplyPatterns(63500, 50800, 18900000);
                return;
            case ColumnDataType.InnerLeft:
                ApplyPatterns(63500, 50800, 10800000);
                return;
            case ColumnDataType.InnerCenter:
                // The -1 skips SetRawWidth, so this preset keeps whatever raw width the patterns
                // already had. The other patterns presets get 50000 from the three-argument
                // overload.
                ApplyPatterns(114300, 0, 0, -1);
                return;
            case ColumnDataType.InnerRight:
                ApplyPatterns(63500, 50800, 0);
                return;
            case ColumnDataType.InnerDiagonalBottomLeft:
                ApplyPatterns(63500, 50800, 8100000);
                return;
            case ColumnDataType.InnerBottom:
                ApplyPatterns(63500, 50800, 5400000);
                return;
            case ColumnDataType.InnerDiagonalBottomRight:
                ApplyPatterns(63500, 50800, 2700000);
                return;
            case ColumnDataType.PerspectiveDiagonalUpperLeft:
                ApplyProtection(76200, 0, 13500000, 100000, 23000, 1200000, 0, RangeFlags.BottomRight, 20000);
                return;
            case ColumnDataType.PerspectiveDiagonalUpperRight:
                ApplyProtection(76200, 0, 18900000, 100000, 23000, -1200000, 0, RangeFlags.BottomLeft, 20000);
                return;
            case ColumnDataType.PerspectiveBelow:
                ApplyProtection(152400, 317500, 5400000, 90000, -19000, 0, 0, RangeFlags.Bottom, 15000);
                return;
            case ColumnDataType.PerspectiveDiagonalLowerLeft:
                ApplyProtection(76200, 12700, 8100000, 100000, -23000, 800400, 0, RangeFlags.BottomRight, 20000);
                return;
            case ColumnDataType.PerspectiveDiagonalLowerRight:
                ApplyProtection(76200, 12700, 2700000, 100000, -23000, -800400, 0, RangeFlags.BottomLeft, 20000);
                return;
        }
    }

    /// <summary>
    /// Supplies the default raw width of 50000 for the patterns presets.
    /// </summary>
    private void ApplyPatterns(int marginLeft, int marginRight, int marginTop)
    {
        ApplyPatterns(marginLeft, marginRight, marginTop, 50000);
    }

    private void ApplyPatterns(int marginLeft, int marginRight, int marginTop, int rawWidth)
    {
        // ClearDefaults runs on the format before any value is written, and every patterns preset
        // then sets a black colour.
        ChartFillFormat format = item.FillFormat();
        format.ClearDefaults();
        CellStyle5 patterns = format.Patterns;
        patterns.marginLeft = marginLeft;
        patterns.marginRight = marginRight;
        patterns.marginTop = marginTop;
        CellsColor color = new CellsColor(item.ParentSheet());
        color.Color = System.Drawing.Color.Black;
        patterns.SetColor(color);
        // -1 is the sentinel for leaving the raw width unchanged.
        if (rawWidth != -1)
        {
            patterns.SetRawWidth(rawWidth);
        }
    }

    /// <summary>
    /// Writes the nine preset values, then visible = false and a black fill colour, into the
    /// protection sub-format. A rawSpacing of -1 leaves RawSpacing unchanged. GetFillColor and
    /// SetFillColor pass -1 to create a default without fixing the spacing, whereas EnsureFormat
    /// passes 43.
    /// </summary>
    private void ApplyProtection(int length, int offset, int width, int capacity, int threshold, int index, int order, RangeFlags border, int rawSpacing)
    {
        ChartFillFormat format = item.FillFormat();
        format.ClearDefaults();
        CellFormat10 protection = format.Protection;
        protection.length = length;
        protection.offset = offset;
        protection.width = width;
        protection.Capacity = capacity;
        protection.Threshold = threshold;
        protection.Index = index;
        protection.Order = order;
        protection.Border = border;
        protection.visible = false;
        CellsColor color = new CellsColor(item.ParentSheet());
        color.Color = System.Drawing.Color.Black;
        protection.SetFillColor(color);
        if (rawSpacing != -1)
        {
            protection.RawSpacing = rawSpacing;
        }
    }

    /// <summary>
    /// Compares every value ApplyProtection writes, and also requires Visible to be false and the
    /// fill colour to be an Rgb colour whose value is 0. A missing colour, or a colour of any other
    /// kind, fails the match.
    /// </summary>
    private bool MatchesProtection(CellFormat10 protection, int length, int offset, int width, int capacity, int threshold, int index, int order, RangeFlags border, int rawSpacing)
    {
        if (protection.length != length || protection.offset != offset || protection.width != width)
        {
            return false;
        }
        if (protection.Capacity != capacity || protection.Threshold != threshold || protection.Index != index || protection.Order != order || protection.Border != border)
        {
            return false;
        }
        if (protection.Visible || protection.RawSpacing != rawSpacing)
        {
            return false;
        }
        CellsColor color = protection.GetFillColor();
        if (color == null || color.bagm.Kind() != FormulaErrorKind.Rgb)
        {
            return false;
        }
        return color.bagm.Rgb() == 0;
    }

    /// <summary>
    /// Compares the three margins, then requires GetWidth() to return 50 and the colour to be an
    /// Rgb colour of 0.
    /// </summary>
    private bool MatchesPatterns(CellStyle5 patterns, int marginLeft, int marginRight, int marginTop)
    {
        if (patterns.marginLeft != marginLeft || patterns.marginRight != marginRight || patterns.marginTop != marginTop)
        {
            return false;
        }
        if (patterns.GetWidth() != 50)
        {
            return false;
        }
        CellsColor color = patterns.GetColor();
        if (color == null || color.bagm.Kind() != FormulaErrorKind.Rgb)
        {
            return false;
        }
        return color.bagm.Rgb() == 0;
    }

    /// <summary>
    /// Prefers the protection colour, then the patterns colour. With neither present, it creates a
    /// default protection sub-format (spacing left untouched via -1) and returns its new black fill
    /// colour. This means even this getter can change the item, though it does not call ApplyTo.
    /// </summary>
    public CellsColor GetFillColor()
    {
        ChartFillFormat format = item.FillFormat();
        CellFormat10 protection = format.GetProtection();
        CellStyle5 patterns = format.GetPatterns();
        if (protection != null)
        {
            return protection.GetFillColor();
        }
        if (patterns != null)
        {
            return patterns.GetColor();
        }
        ApplyProtection(50800, 50800, 5400000, 100000, 100000, 0, 0, RangeFlags.Center, -1);
        // Re-read after ApplyProtection, because the local was null before it ran.
        protection = format.GetProtection();
        return protection.GetFillColor();
    }

    /// <summary>
    /// A null value returns before anything is touched. Otherwise the colour goes to protection if
    /// present, else to patterns, else to a newly created default protection. Only one sub-format
    /// receives it, and ApplyTo is not called here.
    /// </summary>
    public void SetFillColor(CellsColor value)
    {
        if (value == null)
        {
            return;
        }
        ChartFillFormat format = item.FillFormat();
        CellFormat10 protection = format.GetProtection();
        CellStyle5 patterns = format.GetPatterns();
        if (protection != null)
        {
            protection.SetFillColor(value);
            return;
        }
        if (patterns != null)
        {
            patterns.SetColor(value);
            return;
        }
        ApplyProtection(50800, 50800, 5400000, 100000, 100000, 0, 0, RangeFlags.Center, -1);
        protection = format.GetProtection();
        protection.SetFillColor(value);
    }

    /// <summary>
    /// Guarantees at least one sub-format for the accessors below. If neither exists, it writes the
    /// default protection with spacing 43. In every case it then calls ApplyTo, even when nothing
    /// was created.
    /// </summary>
    private void EnsureFormat()
    {
        ChartFillFormat format = item.FillFormat();
        CellFormat10 protection = format.GetProtection();
        CellStyle5 patterns = format.GetPatterns();
        if (protection == null && patterns == null)
        {
            ApplyProtection(50800, 50800, 5400000, 100000, 100000, 0, 0, RangeFlags.Center, 43);
        }
        item.ApplyTo();
    }

    /// <summary>
    /// Calls EnsureFormat first, so reading the tint can create a format. Returns 1 − raw/100000
    /// rounded to two places. For example, raw 40000 gives 0.6, and the spacing 43 written by
    /// EnsureFormat gives 0.99957, which rounds to 1.0.
    /// </summary>
    public double GetTint()
    {
        int raw;
        EnsureFormat();
        // Patterns take precedence here, the reverse of the colour and geometry getters.
        if (item.FillFormat().GetPatterns() == null)
        {
            raw = item.FillFormat().GetProtection().RawSpacing;
        }
        else
        {
            raw = item.FillFormat().GetPatterns().GetRawWidth();
        }
        return System.Math.Round(1d - raw / 100000d, 2);
    }

    /// <summary>
    /// The range is checked before EnsureFormat, so an out-of-range value throws without creating a
    /// format. The stored raw value is (1 − value) × 100000 truncated to int, for example 0.5 →
    /// 50000 and 0 → 100000. Patterns receive it when present, otherwise protection.
    /// </summary>
    public void SetTint(double value)
    {
        if (value < 0d || value > 1d)
        {
            throw new CriteriaException(StatusCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
        }
        EnsureFormat();
        if (item.FillFormat().GetPatterns() == null)
        {
            item.FillFormat().GetProtection().RawSpacing = (int)((1d - value) * 100000d);
        }
        else
        {
            item.FillFormat().GetPatterns().SetRawWidth((int)((1d - value) * 100000d));
        }
    }

    /// <summary>
    /// Returns 0 without a protection sub-format. Returns 1 when capacity and threshold differ, as
    /// in the perspective presets (100000 against 23000). Otherwise it returns capacity / 100000,
    /// for example 100000 → 1.0 for the outer presets. It does not call EnsureFormat.
    /// </summary>
    public double GetBorderWeight()
    {
        CellFormat10 protection = item.FillFormat().GetProtection();
        if (protection == null)
        {
            return 0d;
        }
        if (protection.Capacity != protection.Threshold)
        {
            return 1d;
        }
        return protection.Capacity / 100000d;
    }

    /// <summary>
    /// Accepts 0 to 2 and stores value × 100000, truncated, into both capacity and threshold so the
    /// getter reads it back, for example 1.5 → 150000. If only patterns exist after EnsureFormat,
    /// nothing is written.
    /// </summary>
    public void SetBorderWeight(double value)
    {
        if (value < 0d || value > 2d)
        {
            throw new CriteriaException(StatusCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
        }
        EnsureFormat();
        CellFormat10 protection = item.FillFormat().GetProtection();
        if (protection != null)
        {
            protection.Capacity = (int)(value * 100000d);
            protection.Threshold = (int)(value * 100000d);
        }
    }

    /// <summary>
    /// Reads Length from protection, else the left margin of patterns, else 0. No format is
    /// created.
    /// </summary>
    public double GetScale()
    {
        CellFormat10 protection = item.FillFormat().GetProtection();
        if (protection != null)
        {
            return protection.Length;
        }
        CellStyle5 patterns = item.FillFormat().GetPatterns();
        if (patterns != null)
        {
            return patterns.GetMarginLeft();
        }
        return 0d;
    }

    /// <summary>
    /// Accepts 0 to 100 and writes Length on protection and the left margin on patterns. When both
    /// exist, both are written, whereas the getters read only protection.
    /// </summary>
    public void SetOpacity(double value)
    {
        if (value < 0d || value > 100d)
        {
            throw new CriteriaException(StatusCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
        }
        EnsureFormat();
        CellFormat10 protection = item.FillFormat().GetProtection();
        if (protection != null)
        {
            protection.Length = value;
        }
        CellStyle5 patterns = item.FillFormat().GetPatterns();
        if (patterns != null)
        {
            patterns.SetMarginLeft(value);
        }
    }

    /// <summary>
    /// Reads Width from protection, else the top margin of patterns, else 0. No format is created.
    /// </summary>
    public double GetOpacity()
    {
        CellFormat10 protection = item.FillFormat().GetProtection();
        if (protection != null)
        {
            return protection.Width;
        }
        CellStyle5 patterns = item.FillFormat().GetPatterns();
        if (patterns != null)
        {
            return patterns.GetMarginTop();
        }
        return 0d;
    }

    /// <summary>
    /// Accepts 0 to 359.9 and writes Width on protection and the top margin on patterns, each only
    /// when present.
    /// </summary>
    public void SetRotation(double value)
    {
        if (value < 0d || value > 359.9)
        {
            throw new CriteriaException(StatusCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 3));
        }
        EnsureFormat();
        CellFormat10 protection = item.FillFormat().GetProtection();
        if (protection != null)
        {
            protection.Width = value;
        }
        CellStyle5 patterns = item.FillFormat().GetPatterns();
        if (patterns != null)
        {
            patterns.SetMarginTop(value);
        }
    }

    /// <summary>
    /// Reads Offset from protection, else the right margin of patterns, else 0. No format is
    /// created.
    /// </summary>
    public double GetSpacing()
    {
        CellFormat10 protection = item.FillFormat().GetProtection();
        if (protection != null)
        {
            return protection.Offset;
        }
        CellStyle5 patterns = item.FillFormat().GetPatterns();
        if (patterns != null)
        {
            return patterns.GetMarginRight();
        }
        return 0d;
    }

    /// <summary>
    /// Accepts 0 to 200 and writes Offset on protection and the right margin on patterns, each only
    /// when present.
    /// </summary>
    public void SetScale(double value)
    {
        if (value < 0d || value > 200d)
        {
            throw new CriteriaException(StatusCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4));
        }
        EnsureFormat();
        CellFormat10 protection = item.FillFormat().GetProtection();
        if (protection != null)
        {
            protection.Offset = value;
        }
        CellStyle5 patterns = item.FillFormat().GetPatterns();
        if (patterns != null)
        {
            patterns.SetMarginRight(value);
        }
    }
}
