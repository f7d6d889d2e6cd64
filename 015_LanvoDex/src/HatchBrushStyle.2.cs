/*
 * Describes a hatch fill as a HatchStyle plus foreground and background brushes.
 * CreatePaintOperation turns each brush into an Area for the context's region and transform, then
 * passes both areas and the mode to a HatchPaintOperation.
 */
using System.Drawing.Drawing2D;

internal class HatchBrushStyle : StyleBase
{
    public HatchStyle HatchMode
    {
        get { return hatchMode; }
        set { hatchMode = value; }
    }

    public Brush ForegroundBrush
    {
        get
        {
            // The getter never returns null: a missing brush is replaced with a new NameSelector
            // and kept.
            if (foregroundBrush == null)
            {
                foregroundBrush = new NameSelector();
            }
            return foregroundBrush;
        }
        set { foregroundBrush = value; }
    }

    public Brush BackgroundBrush
    {
        get
        {
            if (backgroundBrush == null)
            {
                backgroundBrush = new NameSelector();
            }
            return backgroundBrush;
        }
        set { backgroundBrush = value; }
    }

    public override PaintOperation CreatePaintOperation(Context context)
    {
        Area background = GetBackgroundArea(context);
        Area foreground = GetForegroundArea(context);
        HatchPaintOperation operation = new HatchPaintOperation(HatchMode, background, foreground);
        return operation;
    }

    private Area GetBackgroundArea(Context context)
    {
        return BackgroundBrush.CreateArea(context.GetRegion(), context.GetTransform());
    }

    private Area GetForegroundArea(Context context)
    {
        return ForegroundBrush.CreateArea(context.GetRegion(), context.GetTransform());
    }

    /// <summary>
    /// The incoming brush is forwarded to both brushes, background first.
    /// </summary>
    public override void ApplyBrush(Brush brush)
    {
        BackgroundBrush.ApplyBrush(brush);
        ForegroundBrush.ApplyBrush(brush);
    }

    public override StyleBase Clone()
    {
        HatchBrushStyle clone = new HatchBrushStyle();
        clone.HatchMode = HatchMode;
        // Each brush's own Clone result is assigned, so the clone does not share the brush
        // references.
        clone.ForegroundBrush = ForegroundBrush.Clone();
        clone.BackgroundBrush = BackgroundBrush.Clone();
        return clone;
    }

    public override Area GetArea(Context context)
    {
        // Only the background brush decides the style's area.
        Area area = GetBackgroundArea(context);
        return area;
    }

    public HatchBrushStyle()
    {
    }

    private HatchStyle hatchMode;
    private Brush foregroundBrush;
    private Brush backgroundBrush;
}
