/*
 * Builds a tiled gradient paint from a list of gradient stops. Items, Brush and Transform are
 * created on first read, so their getters never return null. CreatePaint offsets the bounds
 * through Transform and asks Brush for a tile. It then gives that tile a stop array padded to
 * cover positions 0 and 1, mirrored when the brush is reversed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class TileFill : FillElement
{
    #region Properties

    public DmlTileFlipMode TileFlipMode
    {
        get { return tileFlipMode; }
        set { tileFlipMode = value; }
    }

    public bool IsFlagged
    {
        get { return isFlagged; }
        set { isFlagged = value; }
    }

    /// <summary>
    /// Entries are cast to GradientStop when they are read, so an object of any other type throws
    /// InvalidCastException there.
    /// </summary>
    public ArrayList Items
    {
        get
        {
            if (items == null)
                items = new ArrayList();
            return items;
        }
        set { items = value; }
    }

    public BrushBase Brush
    {
        get
        {
            if (brush == null)
                brush = new OffsetFill();
            return brush;
        }
        set { brush = value; }
    }

    public DmlRectangleOffsetProvider Transform
    {
        get
        {
            if (transform == null)
                transform = new DmlRectangleOffsetProvider();
            return transform;
        }
        set { transform = value; }
    }

    /// <summary>
    /// True when the first stop does not sit at 0. An extra stop at 0 then lets the gradient start
    /// from the first colour.
    /// </summary>
    private bool NeedsLeadingStop
    {
        get { return FirstStop != null && FirstStop.Position.Value != 0d; }
    }

    private bool NeedsTrailingStop
    {
        get
        {
            if (LastStop != null)
                return LastStop.Position.Value != 1d;
            return false;
        }
    }

    private GradientStop FirstStop
    {
        get
        {
            if (Items.Count == 0)
                return null;
            return (GradientStop)Items[0];
        }
    }

    private GradientStop LastStop
    {
        get
        {
            if (Items.Count == 0)
                return null;
            return (GradientStop)Items[Items.Count - 1];
        }
    }

    #endregion

    #region Data

    private DmlTileFlipMode             tileFlipMode;
    private bool                        isFlagged;
    private ArrayList                   items;
    private BrushBase                   brush;
    private DmlRectangleOffsetProvider  transform;

    #endregion

    #region Override methods

    public override PdfImageHelper CreatePaint(PaintContext context)
    {
        RectangleF  fillerRectangle = GetFillRectangle(context);
        BrushBase2  result          = Brush.CreateTile(fillerRectangle, context, IsFlagged);
        result.SetStops(GetStops(context));
        // The wrap mode is always set to TileFlipXY here, whatever TileFlipMode holds.
        result.WrapMode = WrapMode.TileFlipXY;

        return result;
    }

    public override void Render(Action action)
    {
        foreach (GradientStop stop in Items)
            stop.Fill.Render(action);
    }

    public override FillElement Clone()
    {
        TileFill   result = new TileFill();

        result.IsFlagged    = IsFlagged;
        result.TileFlipMode = TileFlipMode;

        foreach (GradientStop stop in Items)
            result.Items.Add(stop.Clone());
        result.Brush     = Brush.Clone();
        result.Transform = Transform.Clone();

        return result;
    }

    public override Color2 GetBounds(PaintContext context)
    {
        return Color2.Empty;
    }

    #endregion

    #region Service

    /// <summary>
    /// Reads the transform field rather than the property, so an unset transform is not created and
    /// the bounds are used unchanged.
    /// </summary>
    private RectangleF GetFillRectangle(PaintContext context)
    {
        RectangleF  result;

        if (transform != null)
            result = Transform.OffsetRectangle(context.BoundRectangle);
        else
            result = context.BoundRectangle;

        return result;
    }

    /// <summary>
    /// Returns null for an empty list. Edge stops are written before the item stops, and the flip
    /// runs last so it reverses the whole padded array.
    /// </summary>
    private GradientStop2[]  GetStops(PaintContext context)
    {
        if (Items.Count == 0)
            return null;
        GradientStop2[]  result = CreateStopArray();
        FillEdgeStops(result, context);
        FillStops(result, context);
        ApplyFlip(result);

        return result;
    }

    private void ApplyFlip(GradientStop2[] stops)
    {
        if (!Brush.IsReversed)
            return;

        // Swaps colours end to end and keeps the positions. With 5 stops, i runs 0 to 2, and i = 2
        // swaps with itself. With 4 stops, i runs 0 to 1.
        for (int i = 0; i < stops.Length / 2f; i++)
        {
            Color2  color  = stops[i].Color;
            int     mirror = stops.Length - 1 - i;
            stops[i]      = new GradientStop2(stops[mirror].Color, stops[i].Position);
            stops[mirror] = new GradientStop2(color, stops[mirror].Position);
        }
    }

    /// <summary>
    /// Stops at 0.2 and 0.8 give 2 items plus a leading and a trailing slot, so 4.
    /// </summary>
    private GradientStop2[]  CreateStopArray()
    {
        int count = Items.Count;
        if (NeedsLeadingStop)
            count++;
        if (NeedsTrailingStop)
            count++;

        return new GradientStop2[count];
    }

    private void FillStops(GradientStop2[] stops, PaintContext context)
    {
        // Shifts the item stops past slot 0 when a leading stop occupies it.
        int offset = NeedsLeadingStop ? 1 : 0;

        for (int i = 0; i < Items.Count; i++)
        {
            GradientStop stop = (GradientStop)Items[i];
            stops[offset + i] = stop.CreateStop(context.Theme, context.ColorMap);
        }
    }

    private void FillEdgeStops(GradientStop2[] stops, PaintContext context)
    {
        // Copies the first and last stop colours to positions 0 and 1.
        if (NeedsLeadingStop)
            stops[0] = FirstStop.CreateStop(0f, context.Theme, context.ColorMap);
        if (NeedsTrailingStop)
            stops[stops.Length - 1] = LastStop.CreateStop(1f, context.Theme, context.ColorMap);
    }

    #endregion
}
