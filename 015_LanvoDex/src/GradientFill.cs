/*
 * Turns an ordered list of gradient stops into a GradientBrush. Render takes the context bounds,
 * shrunk by Offset when one is set, and asks BrushFactory (a FillPath unless replaced) for a
 * brush. It then fills the brush's pen-style array. The array gets one slot per stop, plus a slot
 * at each end when the first stop isn't at 0 or the last isn't at 1. The end slots are copied from
 * those end stops, FillStopColors writes the stop colors, and the colors are mirrored when the
 * factory reports it is reversed. Stops, BrushFactory and Offset are created on first read.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal partial class GradientFill : Fill2
{
    private DmlTileFlipMode tileFlipMode;
    private bool rotateWithShape;
    /// <summary>
    /// Entries are cast to GradientColor wherever they are read, so adding any other type makes
    /// those casts throw InvalidCastException.
    /// </summary>
    private ArrayList stops;
    private BrushFactory2 brushFactory;
    private BoxInsets offset;

    public DmlTileFlipMode TileFlipMode
    {
        get { return tileFlipMode; }
        set { tileFlipMode = value; }
    }

    public bool RotateWithShape
    {
        get { return rotateWithShape; }
        set { rotateWithShape = value; }
    }

    public ArrayList Stops
    {
        get
        {
            if (stops == null) stops = new ArrayList();
            return stops;
        }
        set { stops = value; }
    }

    public BrushFactory2 BrushFactory
    {
        get
        {
            if (brushFactory == null) brushFactory = new FillPath();
            return brushFactory;
        }
        set { brushFactory = value; }
    }

    public BoxInsets Offset
    {
        get
        {
            if (offset == null) offset = new BoxInsets();
            return offset;
        }
        set { offset = value; }
    }

    /// <summary>
    /// A first stop at 0.2 needs a slot at index 0: a copy of that stop placed at 0, so the run
    /// before 0.2 is filled with its color.
    /// </summary>
    private bool NeedsStartStop
    {
        get { return FirstStop != null && FirstStop.Position.Value != 0d; }
    }

    private bool NeedsEndStop
    {
        get { return LastStop != null && LastStop.Position.Value != 1d; }
    }

    private GradientColor FirstStop
    {
        get
        {
            if (Stops.Count == 0) return null;
            return (GradientColor)Stops[0];
        }
    }

    private GradientColor LastStop
    {
        get
        {
            if (Stops.Count == 0) return null;
            return (GradientColor)Stops[Stops.Count - 1];
        }
    }

    public override BrushBase Render(EvaluationContext context)
    {
        RectangleF bounds = GetBounds(context);
        GradientBrush brush = BrushFactory.CreateBrush(bounds, context, RotateWithShape);
        brush.Stops = CreatePenStyles(context);
        // The wrap mode is set to TileFlipXY on every render.
        brush.WrapMode = WrapMode.TileFlipXY;
        return brush;
    }

    public override void ApplyTo(CssValue value)
    {
        foreach (GradientColor stop in Stops)
        {
            stop.Color.ApplyTo(value);
        }
    }

    public override Fill2 Clone()
    {
        GradientFill clone = new GradientFill();
        clone.RotateWithShape = RotateWithShape;
        clone.TileFlipMode = TileFlipMode;
        foreach (GradientColor stop in Stops)
        {
            clone.Stops.Add(stop.Clone());
        }
        // Reading BrushFactory and Offset here creates them on this fill if they were absent.
        // After a clone, both fills have an Offset and take the inset path in GetBounds.
        clone.BrushFactory = BrushFactory.Clone();
        clone.Offset = Offset.Clone();
        return clone;
    }

    public override Color2 GetFillColor(EvaluationContext context)
    {
        return Color2.Empty;
    }

    private RectangleF GetBounds(EvaluationContext context)
    {
        // Checking the field, not the property, keeps this read from creating an empty BoxInsets.
        if (offset != null) return Offset.ApplyInsets(context.Bounds);
        return context.Bounds;
    }

    private PsPenStyle[] CreatePenStyles(EvaluationContext context)
    {
        // With no stops the brush gets null rather than an empty array.
        if (Stops.Count == 0) return null;

        PsPenStyle[] penStyles = AllocatePenStyles();
        AddPaddingStops(penStyles, context);
        FillStopColors(penStyles, context);
        ReverseIfNeeded(penStyles);
        return penStyles;
    }

    private void ReverseIfNeeded(PsPenStyle[] penStyles)
    {
        if (!BrushFactory.IsReversed) return;

        // Only colors swap; each width stays in its slot. For five entries the loop runs for i =
        // 0, 1 and 2, and the last pass swaps the middle entry with itself.
        for (int i = 0; i < penStyles.Length / 2f; i++)
        {
            Color2 color = penStyles[i].Style;
            int mirror = penStyles.Length - 1 - i;
            penStyles[i] = new PsPenStyle(penStyles[mirror].Style, penStyles[i].Width);
            penStyles[mirror] = new PsPenStyle(color, penStyles[mirror].Width);
        }
    }

    private PsPenStyle[] AllocatePenStyles()
    {
        // Three stops at 0.2, 0.5 and 0.8 need both padding stops, giving five slots.
        int count = Stops.Count;
        if (NeedsStartStop) count++;
        if (NeedsEndStop) count++;
        return new PsPenStyle[count];
    }

    private void AddPaddingStops(PsPenStyle[] penStyles, EvaluationContext context)
    {
        if (NeedsStartStop)
        {
            penStyles[0] = FirstStop.ToPenStyle(0f, context.ColorScheme, context.ColorMap);
        }
        if (NeedsEndStop)
        {
            penStyles[penStyles.Length - 1] = LastStop.ToPenStyle(1f, context.ColorScheme, context.ColorMap);
        }
    }
}
