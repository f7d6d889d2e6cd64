/*
 * Turns a list of GradientStop items into a gradient brush. Render takes the context bounds,
 * narrows them by Border when one is set, asks Background for a brush, then gives it the converted
 * stops and tile-flip wrapping. Conversion pads the stops to span 0 to 1, copies each item's stop
 * and mirrors colors when the background is reversed. Items, Background and Border are created
 * lazily on first read, and Clone copies each one so the copy shares none of them.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class GradientFill : FillBase
{
    private DmlTileFlipMode _tileFlipMode;
    private bool _isEnabled;
    /// <summary>
    /// Holds GradientStop objects; the casts below throw if anything else is added, and list order,
    /// not stop position, decides which stop counts as first or last.
    /// </summary>
    private ArrayList _items;
    private BackgroundShape _background;
    private TileRect _border;

    /// <summary>Gets or sets tile flip mode.
    /// </summary>
    public DmlTileFlipMode TileFlipMode
    {
        get { return _tileFlipMode; }
        set { _tileFlipMode = value; }
    }

    public bool IsEnabled
    {
        get { return _isEnabled; }
        set { _isEnabled = value; }
    }

    public ArrayList Items
    {
        get
        {
            if (_items == null)
            {
                _items = new ArrayList();
            }
            return _items;
        }
        set { _items = value; }
    }

    public BackgroundShape Background
    {
        get
        {
            if (_background == null)
            {
                _background = new DefaultBackgroundShape();
            }
            return _background;
        }
        set { _background = value; }
    }

    public TileRect Border
    {
        get
        {
            if (_border == null)
            {
                _border = new TileRect();
            }
            return _border;
        }
        set { _border = value; }
    }

    /// <summary>
    /// True when the first stop in list order sits after 0, so an extra stop at 0 with its color
    /// must be prepended; false when there are no stops.
    /// </summary>
    private bool NeedsStartStop
    {
        get
        {
            if (FirstStop != null)
            {
                return FirstStop.Position.Value != 0d;
            }
            return false;
        }
    }

    private bool NeedsEndStop
    {
        get
        {
            if (LastStop != null)
            {
                return LastStop.Position.Value != 1d;
            }
            return false;
        }
    }

    private GradientStop FirstStop
    {
        get
        {
            if (Items.Count == 0)
            {
                return null;
            }
            return (GradientStop)Items[0];
        }
    }

    private GradientStop LastStop
    {
        get
        {
            if (Items.Count == 0)
            {
                return null;
            }
            return (GradientStop)Items[Items.Count - 1];
        }
    }

    /// <summary>Get brush to fill the region.
    /// </summary>
    public override FillBrush Render(FillContext context)
    {
        RectangleF rect = GetFillRect(context);
        GradientFillBrush brush = Background.CreateBrush(rect, context, IsEnabled);
        brush.SetStops(CreateStops(context));
        ((TiledFillBrush)brush).SetWrapMode(WrapMode.TileFlipXY);
        return brush;
    }

    public override void Accept(Shape shape)
    {
        foreach (GradientStop stop in Items)
        {
            stop.Fill.Accept(shape);
        }
    }

    /// <summary>Clone current object.
    /// </summary>
    public override FillBase Clone()
    {
        GradientFill clone = new GradientFill();
        clone.IsEnabled = IsEnabled;
        clone.TileFlipMode = TileFlipMode;
        foreach (GradientStop stop in Items)
        {
            clone.Items.Add(stop.Clone());
        }
        clone.Background = Background.Clone();
        clone.Border = Border.Clone();
        return clone;
    }

    public override ArgbColor Transform(FillContext context)
    {
        return ArgbColor.Empty;
    }

    private RectangleF GetFillRect(FillContext context)
    {
        // Reads the field rather than Border, whose getter would create an empty TileRect, so
        // bounds change only when a border was set or already read.
        if (_border != null)
        {
            return Border.Apply(context.Bounds);
        }
        return context.Bounds;
    }

    private BrushStop[] CreateStops(FillContext context)
    {
        // With no stops a null array is returned and passed to SetStops as is.
        if (Items.Count == 0)
        {
            return null;
        }
        // Order matters: pads first, then the items shifted past any start pad, then the flip over
        // the finished array. Stops at 0.2 and 0.8 give 0 and 0.2 in the first color, and 0.8 and
        // 1 in the last.
        BrushStop[] stops = AllocateStops();
        FillPadStops(stops, context);
        FillItemStops(stops, context);
        ApplyFlip(stops);
        return stops;
    }

    private void ApplyFlip(BrushStop[] stops)
    {
        if (!Background.IsReversed)
        {
            return;
        }
        // Swaps colors end for end and keeps every position; comparing with Length/2f makes an odd
        // middle element pair with itself, so length 3 swaps 0 with 2 and leaves 1.
        for (int i = 0; i < stops.Length / 2f; i++)
        {
            ArgbColor color = stops[i].Color;
            int mirror = stops.Length - 1 - i;
            stops[i] = new BrushStop(stops[mirror].Color, stops[i].Position);
            stops[mirror] = new BrushStop(color, stops[mirror].Position);
        }
    }

    private BrushStop[] AllocateStops()
    {
        int count = Items.Count;
        if (NeedsStartStop)
        {
            count++;
        }
        if (NeedsEndStop)
        {
            count++;
        }
        return new BrushStop[count];
    }

    private void FillItemStops(BrushStop[] stops, FillContext context)
    {
        int offset = NeedsStartStop ? 1 : 0;
        for (int i = 0; i < Items.Count; i++)
        {
            GradientStop stop = (GradientStop)Items[i];
            stops[offset + i] = stop.ToBrushStop(context.Palette, context.Style);
        }
    }

    private void FillPadStops(BrushStop[] stops, FillContext context)
    {
        if (NeedsStartStop)
        {
            stops[0] = FirstStop.ToBrushStop(0f, context.Palette, context.Style);
        }
        if (NeedsEndStop)
        {
            stops[stops.Length - 1] = LastStop.ToBrushStop(1f, context.Palette, context.Style);
        }
    }
}
