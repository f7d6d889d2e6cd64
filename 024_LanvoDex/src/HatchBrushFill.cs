/*
 * A hatch-pattern brush built from a HatchStyle and two colour rows, which are resolved against
 * the context's parent and filter when it renders. Each colour is created as a CssColorValue the
 * first time it is read. Assign applies the same row to both colours. Clone copies the style and
 * clones each colour, and reading the colours to clone them also creates any missing default on
 * the source.
 */
using System.Drawing.Drawing2D;

internal class HatchBrushFill : BaseBrush, IAssignable
{
    private CellRow backgroundColor;
    private CellRow foregroundColor;
    /// <summary>
    /// Holds the enum's zero value until it is set, and Clone copies it unchanged.
    /// </summary>
    private HatchStyle hatchStyle;

    public HatchBrushFill()
    {
    }

    public HatchStyle HatchStyle
    {
        get { return hatchStyle; }
        set { hatchStyle = value; }
    }

    public CellRow BackgroundColor
    {
        get
        {
            if (backgroundColor == null)
            {
                backgroundColor = new CssColorValue();
            }
            return backgroundColor;
        }
        set
        {
            backgroundColor = value;
        }
    }

    public CellRow ForegroundColor
    {
        get
        {
            if (foregroundColor == null)
            {
                foregroundColor = new CssColorValue();
            }
            return foregroundColor;
        }
        set
        {
            foregroundColor = value;
        }
    }

    public override BrushBase Render(Context context)
    {
        ColorValue2 foreground = ComputeForeground(context);
        ColorValue2 background = ComputeBackground(context);
        HatchBrush2 brush = new HatchBrush2(HatchStyle, foreground, background);
        return brush;
    }

    private ColorValue2 ComputeForeground(Context context)
    {
        return ForegroundColor.ComputeValue(context.GetParent(), context.GetFilter());
    }

    private ColorValue2 ComputeBackground(Context context)
    {
        return BackgroundColor.ComputeValue(context.GetParent(), context.GetFilter());
    }

    public override void Assign(CellRow row)
    {
        ForegroundColor.Assign(row);
        BackgroundColor.Assign(row);
    }

    void IAssignable.Assign(CellRow row)
    {
        ((BaseBrush)this).Assign(row);
    }

    public override BaseBrush Clone()
    {
        HatchBrushFill copy = new HatchBrushFill();
        copy.HatchStyle = HatchStyle;
        copy.BackgroundColor = BackgroundColor.Clone();
        copy.ForegroundColor = ForegroundColor.Clone();
        return copy;
    }

    /// <summary>
    /// Reports only the foreground colour; the background is not consulted here.
    /// </summary>
    public override ColorValue2 GetBounds(Context context)
    {
        ColorValue2 foreground = ComputeForeground(context);
        return foreground;
    }
}
