/*
 * Describes a tiled fill built from a list of gradient stops and turns it into a brush for a
 * shape. CreatePaint takes the shape's rectangle, transformed when a transform was set, asks the
 * Fill source for a brush and attaches an array of tile infos built from the stops. That array
 * gets an extra entry at each end whose stop value is not exactly 0 or 1, and its colors may be
 * reversed end to end. Fill, Items and Transform create defaults on first read, so reading them
 * never returns null.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TileFill : FillBase, IFillProperties
{
    private GradientSource fill;
    /// <summary>
    /// Holds GradientStop objects. Other members cast every entry to GradientStop, so adding any
    /// other type makes them throw InvalidCastException.
    /// </summary>
    private ArrayList items;
    private TransformMatrix transform;
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode tileFlipMode;
    private bool isTileEnabled;

    public TileFill()
    {
    }

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode TileFlipMode
    {
        get
        {
            return tileFlipMode;
        }
        set
        {
            tileFlipMode = value;
        }
    }

    public bool IsTileEnabled
    {
        get
        {
            return isTileEnabled;
        }
        set
        {
            isTileEnabled = value;
        }
    }

    public System.Collections.ArrayList Items
    {
        get
        {
            // Assigning null through the setter is allowed; the next read replaces it with a new
            // empty list.
            if (items == null)
            {
                items = new System.Collections.ArrayList();
            }

            return items;
        }
        set
        {
            items = value;
        }
    }

    public GradientSource Fill
    {
        get
        {
            if (fill == null)
            {
                fill = new GradientFill();
            }

            return fill;
        }
        set
        {
            fill = value;
        }
    }

    public TransformMatrix Transform
    {
        get
        {
            if (transform == null)
            {
                transform = new TransformMatrix();
            }

            return transform;
        }
        set
        {
            transform = value;
        }
    }

    private bool HasLeadingGap
    {
        get
        {
            if (FirstStop == null)
            {
                return false;
            }

            // The comparison is exact, so a first stop value of 0.0001 still counts as a gap and
            // gets a padding entry at index 0.
            return !(FirstStop.anxj().afbe() == 0.0d);
        }
    }

    private bool HasTrailingGap
    {
        get
        {
            if (LastStop == null)
            {
                return false;
            }

            // Likewise, any last stop value other than exactly 1.0 gets a padding entry at the
            // end.
            return !(LastStop.anxj().afbe() == 1.0d);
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

    public override PaintResult CreatePaint(ShapeContext context)
    {
        System.Drawing.RectangleF bounds = GetFillRectangle(context);
        // The fill source builds the brush for the computed bounds and is told whether tiling is
        // enabled.
        PsBrush brush = Fill.__n5feceb66ffc86f38d952786c(bounds, context, IsTileEnabled);
        brush.uem(BuildTileInfos(context));
        // The wrap mode is set to TileFlipXY here in every case.
        brush.puz(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
        return brush;
    }

    public override void Accept(PaintVisitor visitor)
    {
        foreach (GradientStop stop in Items)
        {
            // The visitor reaches each stop through the object its anxi() returns, in list order.
            stop.anxi().__n535fa30d7e25dd8a49f15367(visitor);
        }
    }

    public override FillBase Clone()
    {
        TileFill copy;
        copy = new TileFill();
        copy.IsTileEnabled = IsTileEnabled;
        copy.TileFlipMode = TileFlipMode;
        foreach (GradientStop stop in Items)
        {
            copy.Items.Add(stop.anxk());
        }

        // Reading Fill and Transform creates defaults on this object when they are unset, so the
        // copy always gets non-null values for both. Each stop is copied through anxk.
        copy.Fill = Fill.__n6b86b273ff34fce19d6b804e();
        copy.Transform = Transform.ngf();
        return copy;
    }

    public override ColorStop GetBounds(ShapeContext context)
    {
        return ColorStop.xws;
    }

    private System.Drawing.RectangleF GetFillRectangle(ShapeContext context)
    {
        RectangleF bounds;
        // Checks the field rather than the property, so an unset transform is not created just to
        // compute bounds.
        if (transform != null)
        {
            bounds = Transform.nge(context.agvm());
        }

        else
        {
            bounds = context.agvm();
        }

        return bounds;
    }

    private TileInfo[] BuildTileInfos(ShapeContext context)
    {
        // With no stops, the brush receives null tile infos.
        if (Items.Count == 0)
        {
            return null;
        }

        // Example: stops at 0.2, 0.5 and 1.0 give only a leading gap, so the array has 4 slots.
        // Slot 0 comes from the first stop with 0, and slots 1 to 3 come from the three stops.
        TileInfo[] tiles = CreateTileArray();
        FillGapStops(tiles, context);
        FillStops(tiles, context);
        ReverseColorsIfNeeded(tiles);
        return tiles;
    }

    private void ReverseColorsIfNeeded(TileInfo[] tiles)
    {
        int i;
        ColorStop color;
        int j;
        if (!Fill.__n5feceb66ffc86f38d952786c())
        {
            return;
        }

        i = 0;

        // Dividing by 2f makes odd lengths include the middle slot, which swaps with itself and
        // stays unchanged. For 4 slots, 0 swaps with 3 and 1 with 2. Only the colors move; each
        // slot keeps its own pvm value.
        while (i < tiles.Length / 2f)
        {
            color = tiles[i].pvl();
            j = tiles.Length - 1 - i;
            tiles[i] = new TileInfo(tiles[j].pvl(), tiles[i].pvm());
            tiles[j] = new TileInfo(color, tiles[j].pvm());
            i++;
        }
    }

    private TileInfo[] CreateTileArray()
    {
        int count;
        count = Items.Count;

        if (HasLeadingGap)
        {
            count++;
        }

        if (HasTrailingGap)
        {
            count++;
        }

        return new TileInfo[count];
    }

    private void FillStops(TileInfo[] tiles, ShapeContext context)
    {
        int offset;
        int j;
        GradientStop stop;
        offset = 0;
        // The one-slot shift keeps slot 0 free for the leading padding entry written by
        // FillGapStops.
        if (HasLeadingGap)
        {
            offset = 1;
        }

        j = 0;

        while (j < Items.Count)
        {
            stop = (GradientStop)Items[j];
            tiles[offset + j] = stop.anxi(context.agvk(), context.agvl());
            j++;
        }
    }

    private void FillGapStops(TileInfo[] tiles, ShapeContext context)
    {
        // The padding entries reuse the first and last stop, passing the fixed values 0 and 1.
        if (HasLeadingGap)
            tiles[0] = FirstStop.anxi(0f, context.agvk(), context.agvl());
        if (HasTrailingGap)
            tiles[tiles.Length - 1] = LastStop.anxi(1f, context.agvk(), context.agvl());
    }
}
