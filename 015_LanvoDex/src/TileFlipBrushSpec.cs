/*
 * Builds a tiled gradient brush that mirrors its tiles along both axes. CreateBrush finds the tile
 * bounds, asks Transform to build a TileBrush with those bounds, the context and RotateWithShape,
 * then applies the resolved color stops and sets WrapMode.TileFlipXY. The stop list is widened
 * where needed so that it always spans positions 0 and 1: a copy of the first stop is placed at 0
 * and a copy of the last at 1. If Transform.ᜀ() is true, the colors are then mirrored. The getters
 * for GradientStops, Transform and TileRect each create a default object on first read.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal partial class TileFlipBrushSpec
    : BrushBase
{
    public override sprṴ CreateBrush(IRenderContext context)
    {
        RectangleF bounds = GetTileBounds(context);
        TileBrush brush = Transform.ᜀ(bounds, context, RotateWithShape);
        brush.ᜀ(GetStops(context));
        ((ue)brush).ᜀ(WrapMode.TileFlipXY);
        return brush;
    }

    public override void ApplyToBrushes(IBrush target)
    {
        foreach (IGradientStop value in GradientStops)
        {
            // Each stop's ᜀ() result receives the target through ᜃ.
            value.ᜀ().ᜃ(target);
        }
    }

    public override BrushBase Clone()
    {
        TileFlipBrushSpec fill = new TileFlipBrushSpec();
        fill.RotateWithShape = RotateWithShape;
        fill.FlipMode = FlipMode;
        foreach (IGradientStop value in GradientStops)
        {
            // Each stop is copied through ᜁ(), so the clone's list holds new stop objects in the
            // same order.
            fill.GradientStops.Add(value.ᜁ());
        }
        fill.Transform = Transform.ᜁ();
        fill.TileRect = TileRect.ᜁ();
        return fill;
    }

    public override ArgbColor GetColor(IRenderContext context)
    {
        return ArgbColor.ᜋ;
    }

    private RectangleF GetTileBounds(IRenderContext context)
    {
        RectangleF bounds;

        // The field is tested instead of the TileRect getter, because the getter would create a
        // default rectangle and make this test always true.
        if (iel != null)
        {
            // A set tile rectangle is resolved against the context's bounds; when no rectangle is
            // set, those bounds are used as they are.
            bounds = TileRect.ᜀ(context.ᜀ());
        }
        else
        {
            bounds = context.ᜀ();
        }
        return bounds;
    }

    private sprᮩ[] GetStops(IRenderContext context)
    {
        if (GradientStops.Count == 0)
        {
            // With no gradient stops the brush gets null and no stop array is built.
            return null;
        }
        // Example: stops at 0.2, 0.5 and 0.8 give a five-entry array: index 0 holds the first
        // stop's color at 0, indices 1 to 3 hold the stops, and index 4 holds the last stop's
        // color at 1.
        sprᮩ[] stops = CreateStopArray();
        AddBoundaryStops(stops, context);
        FillStops(stops, context);
        ReverseStopsIfNeeded(stops);
        return stops;
    }

    private void ReverseStopsIfNeeded(sprᮩ[] stops)
    {
        if (!Transform.ᜀ())
        {
            return;
        }
        // The colors of mirrored entries are swapped while each entry keeps its own position. For
        // a length of 5 the loop runs i = 0, 1, 2, and i = 2 swaps the middle entry with itself.
        // For a length of 4 it runs i = 0 and 1.
        for (int i = 0; i < (stops.Length / 2f); i++)
        {
            ArgbColor color = stops[i].ᜀ();
            int j = (stops.Length - 1) - i;
            stops[i] = new sprᮩ(stops[j].ᜀ(), stops[i].ᜁ());
            stops[j] = new sprᮩ(color, stops[j].ᜁ());
        }
    }

    private sprᮩ[] CreateStopArray()
    {
        int i = GradientStops.Count;
        if (NeedsStartStop)
        {
            i++;
        }
        if (NeedsEndStop)
        {
            i++;
        }
        return new sprᮩ[i];
    }

    private void FillStops(sprᮩ[] stops, IRenderContext context)
    {
        // When a start stop was added, the real stops shift one slot right, leaving index 0 for
        // it.
        int i = NeedsStartStop ? 1 : 0;
        for (int j = 0; j < GradientStops.Count; j++)
        {
            IGradientStop value = (IGradientStop)GradientStops[j];
            stops[i + j] = value.ᜀ(context.ᜈ(), context.ᜇ());
        }
    }

    private void AddBoundaryStops(sprᮩ[] stops, IRenderContext context)
    {
        if (NeedsStartStop)
        {
            // The first stop is re-evaluated at position 0f, so the region before it takes its
            // color.
            stops[0] = FirstStop.ᜀ(0f, context.ᜈ(), context.ᜇ());
        }
        if (NeedsEndStop)
        {
            // The last stop is re-evaluated at position 1f and fills the final slot.
            stops[stops.Length - 1] = LastStop.ᜀ(1f, context.ᜈ(), context.ᜇ());
        }
    }

    private bool NeedsStartStop
    {
        get
        {
            // The position is compared exactly, as a double, with 0.0; any other value, even a
            // tiny one, adds a start stop.
            return (FirstStop != null) ? (!(FirstStop.ᜂ().ᜀ() == 0.0)) : false;
        }
    }

    private bool NeedsEndStop
    {
        get
        {
            return (LastStop != null) ? (!(LastStop.ᜂ().ᜀ() == 1.0)) : false;
        }
    }

    private IGradientStop FirstStop
    {
        get
        {
            if (GradientStops.Count == 0)
            {
                return null;
            }
            return (IGradientStop)GradientStops[0];
        }
    }

    private IGradientStop LastStop
    {
        get
        {
            if (GradientStops.Count == 0)
            {
                return null;
            }
            return (IGradientStop)GradientStops[GradientStops.Count - 1];
        }
    }

    public DmlTileFlipMode FlipMode
    {
        get
        {
            return iem;
        }
        set
        {
            iem = value;
        }
    }

    public bool RotateWithShape
    {
        get
        {
            return ien;
        }
        set
        {
            ien = value;
        }
    }

    /// <summary>
    /// Items are cast to IGradientStop when read, so an item of any other type throws
    /// InvalidCastException.
    /// </summary>
    public ArrayList GradientStops
    {
        get
        {
            if (iek == null)
            {
                iek = new ArrayList();
            }
            return iek;
        }
        set
        {
            iek = value;
        }
    }

    public pg Transform
    {
        get
        {
            if (iej == null)
            {
                iej = new StopCollection();
            }
            return iej;
        }
        set
        {
            iej = value;
        }
    }

    public sprẂ TileRect
    {
        get
        {
            if (iel == null)
            {
                iel = new sprẂ();
            }
            return iel;
        }
        set
        {
            iel = value;
        }
    }
}
