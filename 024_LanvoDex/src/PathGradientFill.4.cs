/*
 * Turns an ordered list of gradient stops into a tiled gradient brush for the current render
 * bounds. CreateTileBrush takes the bounds, mapped through Transform when one was assigned, and
 * lets the Fill paint build the brush. It then sets the blend from an array built by padding,
 * filling and then possibly mirroring the stops. The Entries, Fill and Transform getters create an
 * empty list, a DefaultPaint or a new Matrix on first read, so they never return null unless null
 * is assigned.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

//MetroPathGradient represents a gradient fill in which the colors change from the center of the path to its boundaries, following the path's shape.
internal class PathGradientFill : FillBase
{
    private Paint fill;
    /// <summary>
    /// Holds GradientStop objects; the first and last items are treated as the gradient's ends, so
    /// the list is expected in position order.
    /// </summary>
    private ArrayList entries;
    private Matrix transform;
    /// <summary>
    /// Stored and copied by Clone, but CreateTileBrush always sets TileFlipXY whatever this holds.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode tileFlipMode;
    private bool isEnabled;

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode TileFlipMode
    {
        get { return tileFlipMode; }
        set { tileFlipMode = value; }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    public ArrayList Entries
    {
        get
        {
            if (entries == null)
            {
                entries = new ArrayList();
            }
            return entries;
        }
        set { entries = value; }
    }

    public Paint Fill
    {
        get
        {
            if (fill == null)
            {
                fill = new DefaultPaint();
            }
            return fill;
        }
        set { fill = value; }
    }

    public Matrix Transform
    {
        get
        {
            if (transform == null)
            {
                transform = new Matrix();
            }
            return transform;
        }
        set { transform = value; }
    }

    /// <summary>
    /// True when the first stop does not sit exactly at 0, so an extra entry at fraction 0 must be
    /// prepended.
    /// </summary>
    private bool HasFirst
    {
        get { return First != null && First.GetPosition().GetValue() != 0.0; }
    }

    /// <summary>
    /// True when the last stop does not sit exactly at 1, so an extra entry at fraction 1 must be
    /// appended.
    /// </summary>
    private bool HasLast
    {
        get { return Last != null && Last.GetPosition().GetValue() != 1.0; }
    }

    private GradientStop First
    {
        get
        {
            if (Entries.Count == 0)
            {
                return null;
            }
            return (GradientStop)Entries[0];
        }
    }

    private GradientStop Last
    {
        get
        {
            if (Entries.Count == 0)
            {
                return null;
            }
            return (GradientStop)Entries[Entries.Count - 1];
        }
    }

    public override Brush CreateTileBrush(RenderContext context)
    {
        RectangleF rect = GetFillRect(context);
        GradientBrush brush = Fill.CreateBrush(rect, context, IsEnabled);
        brush.SetBlend(CreateFractionToColors(context));
        ((WrapBrush)brush).SetWrapMode(WrapMode.TileFlipXY);
        return brush;
    }

    /// <summary>
    /// Applies each stop's color to the canvas in list order.
    /// </summary>
    public override void ApplyTo(Canvas canvas)
    {
        foreach (GradientStop gradientStop in Entries)
        {
            gradientStop.GetColor().ApplyTo(canvas);
        }
    }

    /// <summary>
    /// Copies each stop, the paint and the matrix. Reading Transform here creates a matrix on this
    /// instance if none was set.
    /// </summary>
    public override FillBase Clone()
    {
        PathGradientFill grp_clone = new PathGradientFill();
        grp_clone.IsEnabled = IsEnabled;
        grp_clone.TileFlipMode = TileFlipMode;
        foreach (GradientStop gradientStop in Entries)
        {
            grp_clone.Entries.Add(gradientStop.Clone());
        }
        grp_clone.Fill = Fill.Clone();
        grp_clone.Transform = Transform.Clone();
        return grp_clone;
    }

    public override ColorKind GetKind(RenderContext context)
    {
        return ColorKind.Gradient;
    }

    private RectangleF GetFillRect(RenderContext context)
    {
        RectangleF a1;
        // Checks the field instead of the property so that reading bounds does not create a
        // matrix.
        if (transform == null)
        {
            a1 = context.GetBounds();
        }
        else
        {
            a1 = Transform.TransformRect(context.GetBounds());
        }
        return a1;
    }

    /// <summary>
    /// Returns null for an empty stop list. Otherwise, with stops at 0.2 and 0.8, the result is
    /// four entries: first color at 0, the 0.2 stop, the 0.8 stop, last color at 1.
    /// </summary>
    private FractionToColor[] CreateFractionToColors(RenderContext context)
    {
        if (Entries.Count == 0)
        {
            return null;
        }
        FractionToColor[] fractionToColor = CreateFractionToColorArray();
        InitFirstAndLast(fractionToColor, context);
        FillStops(fractionToColor, context);
        // Mirroring runs last, so the padded end entries are swapped along with the real stops.
        ReverseFractionsAndColors(fractionToColor);
        return fractionToColor;
    }

    private void ReverseFractionsAndColors(FractionToColor[] fractionToColor)
    {
        if (Fill.IsFlipMirror() == false)
        {
            return;
        }
        // Swaps colors between mirrored positions while each slot keeps its fraction. With four
        // entries, colors 0 and 3 swap, then 1 and 2; with an odd length the middle entry stays.
        for (int i = 0, half = fractionToColor.Length / 2; i < half; i++)
        {
            ColorKind color = fractionToColor[i].GetColor();
            int index2 = fractionToColor.Length - 1 - i;
            fractionToColor[i] = new FractionToColor(fractionToColor[index2].GetColor(), fractionToColor[i].GetFraction());
            fractionToColor[index2] = new FractionToColor(color, fractionToColor[index2].GetFraction());
        }
    }

    /// <summary>
    /// Stops at exactly 0 and 1 need no padding, so the array length then equals the stop count.
    /// </summary>
    private FractionToColor[] CreateFractionToColorArray()
    {
        bool hasFirst_tmp = HasFirst;
        bool hasLast_tmp = HasLast;
        int length_tmp = Entries.Count;
        if (hasFirst_tmp)
        {
            length_tmp++;
        }
        if (hasLast_tmp)
        {
            length_tmp++;
        }
        return new FractionToColor[length_tmp];
    }

    private void FillStops(FractionToColor[] fractionToColor, RenderContext context)
    {
        // Offsets the stops by one when slot 0 holds the padding entry.
        int count = 0;
        if (HasFirst)
        {
            count++;
        }
        for (int i = 0; i < Entries.Count; i++)
        {
            GradientStop stop = (GradientStop)Entries[i];
            fractionToColor[count + i] = stop.ToFractionToColor(context.GetColorSpace(), context.GetColorLevel());
        }
    }

    private void InitFirstAndLast(FractionToColor[] fractionToColor, RenderContext context)
    {
        if (HasFirst)
        {
            // The padding entries repeat the end stops' colors at the fixed fractions 0 and 1.
            fractionToColor[0] = First.ToFractionToColor(0f, context.GetColorSpace(), context.GetColorLevel());
        }
        if (HasLast)
        {
            fractionToColor[fractionToColor.Length - 1] = Last.ToFractionToColor(1f, context.GetColorSpace(), context.GetColorLevel());
        }
    }
}
