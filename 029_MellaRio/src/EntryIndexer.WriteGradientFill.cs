/*
 * Translates fill and style settings into builder and item calls, and manages this object's
 * lifetime. The two gradient writers turn either an orientation/variant pair or a GDI+ ColorBlend
 * into palette stops at percentages from 0 to 100 on a BrushBuilderBase, along with an angle or
 * fill kind. WriteRecordTable copies each shape in an entry's style list onto a newly added item,
 * passing border and drawing work to WriteBorder and WriteDrawingObject. Small color helpers
 * rescale alpha and brightness. The finalizer, Dispose and Close all route through Dispose7, which
 * an IsClosed flag guards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class EntryIndexer : IDisposable
{
    #region Methods
    /// <summary>
    /// Horizontal, HorizontalBand and Vertical share one branch and the two diagonals share
    /// another. FromCorner makes a rectangle fill aimed at a corner, and any other orientation
    /// becomes a path fill. In the linear branches, variant 1 runs from the first color to the
    /// second and 2 reverses that. Variant 3 goes first, second, first, and any other value goes
    /// second, first, second; for example, variant 3 gives stops first at 0, second at 50 and first
    /// at 100.
    /// </summary>
    private void WriteGradientFill(BrushBuilderBase builder, Orientation3 orientation, int variant, Color firstColor, Color secondColor)
    {
        if ((orientation == Orientation3.Horizontal) || (orientation == Orientation3.HorizontalBand) || (orientation == Orientation3.Vertical))
        {
            // Horizontal and HorizontalBand both get 90 degrees, while Vertical gets 0.
            if (orientation != Orientation3.Vertical)
            {
                builder.SetAngle(90f);
            }
            else
            {
                builder.SetAngle(0f);
            }
            // Any variant other than 1, 2 or 3, including 0 or a negative value, falls to the
            // final three-stop branch.
            if (variant == 1)
            {
                builder.Palette.Add(firstColor, 0f);
                builder.Palette.Add(secondColor, 100f);
            }
            else if (variant == 2)
            {
                builder.Palette.Add(secondColor, 0f);
                builder.Palette.Add(firstColor, 100f);
            }
            else if (variant == 3)
            {
                builder.Palette.Add(firstColor, 0f);
                builder.Palette.Add(secondColor, 50f);
                builder.Palette.Add(firstColor, 100f);
            }
            else
            {
                builder.Palette.Add(secondColor, 0f);
                builder.Palette.Add(firstColor, 50f);
                builder.Palette.Add(secondColor, 100f);
            }
        }
        else if ((orientation == Orientation3.DiagonalUp) || (orientation == Orientation3.DiagonalDown))
        {
            // DiagonalDown uses 45 degrees and DiagonalUp uses -45.
            if (orientation != Orientation3.DiagonalUp)
            {
                builder.SetAngle(45f);
            }
            else
            {
                builder.SetAngle(-45f);
            }
            if (variant == 1)
            {
                builder.Palette.Add(firstColor, 0f);
                builder.Palette.Add(secondColor, 100f);
            }
            else if (variant == 2)
            {
                builder.Palette.Add(secondColor, 0f);
                builder.Palette.Add(firstColor, 100f);
            }
            else if (variant == 3)
            {
                builder.Palette.Add(firstColor, 0f);
                builder.Palette.Add(secondColor, 50f);
                builder.Palette.Add(firstColor, 100f);
            }
            else
            {
                builder.Palette.Add(secondColor, 0f);
                builder.Palette.Add(firstColor, 50f);
                builder.Palette.Add(secondColor, 100f);
            }
        }
        else if (orientation == Orientation3.FromCorner)
        {
            // The palette is first-to-second whatever the variant, which only picks the corner; 4
            // or any unrecognised value gives BottomRight.
            builder.Palette.Add(firstColor, 0f);
            builder.Palette.Add(secondColor, 100f);
            builder.Side = FillKind.Rectangle;
            if (variant == 1)
            {
                builder.Angle = GradientAngle.TopLeft;
            }
            else if (variant == 2)
            {
                builder.Angle = GradientAngle.TopRight;
            }
            else if (variant == 3)
            {
                builder.Angle = GradientAngle.BottomLeft;
            }
            else
            {
                builder.Angle = GradientAngle.BottomRight;
            }
        }
        else
        {
            // No angle is set for a path fill. Only variant 1 keeps the first-to-second order, and
            // every other variant reverses it.
            builder.Side = FillKind.Path;
            if (variant == 1)
            {
                builder.Palette.Add(firstColor, 0f);
                builder.Palette.Add(secondColor, 100f);
            }
            else
            {
                builder.Palette.Add(secondColor, 0f);
                builder.Palette.Add(firstColor, 100f);
            }
        }
    }

    /// <summary>
    /// Input angles 90 and 0 are swapped and 270 becomes 180, while any other angle passes through
    /// unchanged. Blend positions are fractions, so each is multiplied by 100 to get a percent
    /// stop.
    /// </summary>
    private void WriteColorBlend(BrushBuilderBase builder, ColorBlend blend, int angle)
    {
        int i;
        builder.Side = FillKind.Linear;
        if (angle == 90)
        {
            builder.SetAngle(0f);
        }
        else if (angle == 0)
        {
            builder.SetAngle(90f);
        }
        else if (angle == 270)
        {
            builder.SetAngle(180f);
        }
        else
        {
            builder.SetAngle(angle);
        }
        // Stops keep their order when the stored angle is 0 or 90, or when the input was 270.
        // Otherwise they are mirrored, so an input of 45 or 180 puts a position of 0.25 at 75.
        if ((builder.GetAngle() == 90f) || (builder.GetAngle() == 0f) || (angle == 270))
        {
            // Colors and Positions are indexed with the same i, so Positions needs at least as
            // many entries as Colors.
            for (i = 0; i < blend.Colors.Length; i++)
            {
                builder.Palette.Add(blend.Colors[i], blend.Positions[i] * 100f);
            }
        }
        else
        {
            // Walking backwards keeps the mirrored stops ascending. Positions 0, 0.3 and 1 are
            // added as 0 (from 1), then 70, then 100.
            for (i = blend.Colors.Length - 1; i >= 0; i--)
            {
                builder.Palette.Add(blend.Colors[i], 100f - blend.Positions[i] * 100f);
            }
        }
    }

    /// <summary>
    /// Returns the current thread culture's currency symbol only for format indices 5, 6, 42 and
    /// 44. Every other index, including unknown ones, yields an empty string. Appending
    /// string.Empty leaves the symbol unchanged.
    /// </summary>
    private string FormatCurrencySymbol(int formatIndex, out bool isPartial)
    {
        NumberFormatInfo l_info = NumberFormatInfo.CurrentInfo;
        // The out parameter is assigned before the switch, so every return path leaves it defined.
        // Only indices 14 through 19 set it to true.
        isPartial = false;
        switch (formatIndex)
        {
            case 1:
                return string.Empty;
            case 2:
                return string.Empty;
            case 3:
                return string.Empty;
            case 4:
                return string.Empty;
            case 5:
                return l_info.CurrencySymbol + string.Empty;
            case 6:
                return l_info.CurrencySymbol + string.Empty;
            case 7:
                return string.Empty;
            case 8:
                return string.Empty;
            case 9:
                return string.Empty;
            case 10:
                return string.Empty;
            case 11:
                return string.Empty;
            case 12:
                return string.Empty;
            case 13:
                return string.Empty;
            case 14:
                isPartial = true;
                return string.Empty;
            case 15:
                isPartial = true;
                return string.Empty;
            case 16:
                isPartial = true;
                return string.Empty;
            case 17:
                isPartial = true;
                return string.Empty;
            case 18:
                isPartial = true;
                return string.Empty;
            case 19:
                isPartial = true;
                return string.Empty;
            case 20:
                return string.Empty;
            case 21:
                return string.Empty;
            case 22:
                return string.Empty;
            case 23:
                return string.Empty;
            case 24:
                return string.Empty;
            case 25:
                return string.Empty;
            case 26:
                return string.Empty;
            case 27:
                return string.Empty;
            case 28:
                return string.Empty;
            case 29:
                return string.Empty;
            case 30:
                return string.Empty;
            case 31:
                return string.Empty;
            case 32:
                return string.Empty;
            case 33:
                return string.Empty;
            case 34:
                return string.Empty;
            case 35:
                return string.Empty;
            case 36:
                return string.Empty;
            case 37:
                return string.Empty;
            case 38:
                return string.Empty;
            case 39:
                return string.Empty;
            case 40:
                return string.Empty;
            case 41:
                return string.Empty;
            case 42:
                return l_info.CurrencySymbol + string.Empty;
            case 43:
                return string.Empty;
            case 44:
                return l_info.CurrencySymbol + string.Empty;
            case 45:
                return string.Empty;
            case 46:
                return string.Empty;
            case 47:
                return string.Empty;
            case 48:
                return string.Empty;
            case 49:
                return "";
            case 50:
            case 51:
            case 52:
            case 53:
            case 54:
            case 55:
            case 56:
            case 57:
            case 58:
                return string.Empty;
            default:
                return "";
        }
    }

    /// <summary>
    /// For each style shape, the style is converted to a TrendType and a new entry is added to the
    /// item's collection. That entry is then read back by the returned index, so every setter below
    /// configures the object just added.
    /// </summary>
    private void WriteRecordTable(CellItem item, CellEntry entry)
    {
        foreach (SpreadsheetShape l_shape in entry.StyleList())
        {
            TrendType l_type = Formatter.ToCapKind(l_shape.Style());
            int l_index = item.EntriesRef().Add(l_type);
            ItemBase l_trendline = item.EntriesRef()[l_index];
            l_trendline.SetIsDirty(l_shape.IsActive());
            // The caption is written only for inactive shapes. The active flag itself is stored
            // through SetIsDirty just above.
            if (!l_shape.IsActive())
            {
                l_trendline.SetText(l_shape.Caption());
            }
            WriteBorder(l_shape, l_trendline.GetBorder());
            // Polynomial entries take the shape's Level as their row and MovingAverage entries
            // take Depth as their level. Other trend types set neither value.
            if (l_type == TrendType.Polynomial)
            {
                l_trendline.SetRow(l_shape.Level());
            }
            else if (l_type == TrendType.MovingAverage)
            {
                l_trendline.SetLevel(l_shape.Depth());
            }
            l_trendline.SetOffsetX(l_shape.Spacing());
            l_trendline.SetZoom(l_shape.Ratio());
            // The drawing object is written using the owning entry's value kind, not one taken
            // from the shape.
            WriteDrawingObject(l_shape.EnsureShapeData(), l_trendline.ExposeRenderer(), entry.ValueKind());
            // OffsetY is left untouched unless the shape reports that it has an offset.
            if (l_shape.HasOffset())
            {
                l_trendline.SetOffsetY(l_shape.Offset());
            }
            l_trendline.SetIsEnabled(l_shape.IsDrawn());
            l_trendline.SetHidden(l_shape.IsVisible());
            l_trendline.SetPosition(l_shape.Index());
        }
    }

    /// <summary>
    /// Writes the text run from the part's secondary pen view and the border from its primary pen
    /// view onto the host's surface.
    /// </summary>
    private void WriteContainerStyle(ControlHost host, IWorkbookPart part)
    {
        WriteTextRun(host, part.GetSecondaryPenView());
        WriteBorder(host.GetSurface(), part.GetPrimaryPenView());
    }

    /// <summary>
    /// Same two steps as WriteContainerStyle, with the text context and border taken from the
    /// session instead.
    /// </summary>
    private void WriteGroupStyle(ThemedPanel panel, ISessionHost session)
    {
        WriteTextRun(panel, session.Context);
        WriteBorder(panel.GetSurface(), session.Border);
    }

    /// <summary>
    /// Scales a 0–100 percent to a 0–255 alpha using integer math, so 50 gives 127. Color.FromArgb
    /// throws ArgumentException if the result falls outside 0–255.
    /// </summary>
    private Color WithAlpha(Color color, int percent)
    {
        return Color.FromArgb(percent * 255 / 100, color);
    }

    /// <summary>
    /// Replaces the alpha with 255 and keeps the red, green and blue channels.
    /// </summary>
    private Color ToOpaque(Color color)
    {
        return Color.FromArgb(255, color.R, color.G, color.B);
    }

    /// <summary>
    /// A brightness of exactly 0.5 returns the color unchanged. Below 0.5, each channel is scaled
    /// by 2·b, so 0.25 turns R=200 into 100. Above 0.5, each channel moves toward 255 by (1−b)·2 of
    /// the gap, so 0.75 turns R=100 into 177. Both adjusted paths build the color with the
    /// three-argument FromArgb, which makes the result opaque.
    /// </summary>
    private Color AdjustBrightness(Color color, double brightness)
    {
        double l_factor;
        if (brightness < 0.5)
        {
            l_factor = brightness * 2d;
            color = Color.FromArgb((int)(color.R * l_factor), (int)(color.G * l_factor), (int)(color.B * l_factor));
        }
        else if (brightness > 0.5)
        {
            l_factor = (1d - brightness) * 2d;
            color = Color.FromArgb((int)(color.R + (255 - color.R) * l_factor), (int)(color.G + (255 - color.G) * l_factor), (int)(color.B + (255 - color.B) * l_factor));
        }
        return color;
    }

    /// <summary>
    /// Returns true for the fourteen listed ids; Var and any id not listed return false.
    /// </summary>
    private bool IsFunctionCode(FunctionId id)
    {
        switch (id)
        {
            case FunctionId.Sum:
            case FunctionId.Average:
            case FunctionId.Count:
            case FunctionId.CountA:
            case FunctionId.Max:
            case FunctionId.Min:
            case FunctionId.Product:
                return true;
            case FunctionId.StDev:
            case FunctionId.StDevP:
            case FunctionId.VarP:
            case FunctionId.Median:
            case FunctionId.Mode:
            case FunctionId.Large:
            case FunctionId.Small:
                return true;
            case FunctionId.Var:
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Passing false means the finalizer never touches the managed outputs and only marks the
    /// object closed.
    /// </summary>
    ~EntryIndexer()
    {
        Dispose7(false);
    }

    /// <summary>
    /// Releases the outputs, then suppresses finalization so the finalizer does not run afterwards.
    /// </summary>
    public void Dispose()
    {
        Dispose7(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Close is the same as Dispose.
    /// </summary>
    public void Close()
    {
        Dispose();
    }

    protected virtual void Dispose7(bool disposing)
    {
        // The IsClosed guard makes repeated calls do nothing. The flag is set even when disposing
        // is false.
        if (!IsClosed)
        {
            if (disposing)
            {
                if (PageOutput != null)
                {
                    PageOutput.Dispose();
                }
                if (TableOutput != null)
                {
                    TableOutput.Dispose();
                }
            }
            IsClosed = true;
        }
    }

    #endregion
}
