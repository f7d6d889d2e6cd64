/*
 * Turns a list of gradient stops and a gradient shape into a tile brush. BuildFill takes the
 * context bounds, moved through the offset transform only when one was set, asks the shape for a
 * brush and hands it the stops from BuildStops. The stop array adds copies of the first and last
 * stop at positions 0 and 1 when the list does not already start or end there. Items, Fill and
 * Offset create defaults on first read, so they return non-null unless set to null.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using System;
using System.Drawing.Drawing2D;

internal partial class GradientFill : EffectBase {
    [System.Runtime.CompilerServices.SpecialName]
    public DmlTileFlipMode FlipMode() {
        return this.flipMode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FlipMode(DmlTileFlipMode value) {
        this.flipMode = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Enabled() {
        return this.enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Enabled(bool value) {
        this.enabled = value;
    }

    /// <summary>
    /// Entries must be GradientStopDef objects, because FirstStop, LastStop, FillStops and the
    /// foreach loops cast each entry to that type.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList Items() {
        if (this.items == null) {
            this.items = new System.Collections.ArrayList();
        }
        return this.items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Items(System.Collections.ArrayList value) {
        this.items = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GradientShape Fill() {
        if (this.fill == null) {
            this.fill = new LinearGradientShape();
        }
        return this.fill;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Fill(GradientShape value) {
        this.fill = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Transform Offset() {
        if (this.offset == null) {
            this.offset = new Transform();
        }
        return this.offset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Offset(Transform value) {
        this.offset = value;
    }

    /// <summary>
    /// False on an empty list; the position is compared exactly with 0.0, so a first stop at 0.0001
    /// still gets a padding stop.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private bool NeedsLeadingStop() {
        GradientStopDef first = this.FirstStop();
        if (first != null) {
            return !(first.Position().Value() == 0.0);
        }
        return false;
    }

    /// <summary>
    /// Same rule at the far end: true unless the last stop sits exactly at 1.0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private bool NeedsTrailingStop() {
        GradientStopDef last = this.LastStop();
        if (last != null) {
            return !(last.Position().Value() == 1.0);
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private GradientStopDef FirstStop() {
        if (this.Items().Count == 0) {
            return null;
        }
        return (GradientStopDef)this.Items()[0];
    }

    [System.Runtime.CompilerServices.SpecialName]
    private GradientStopDef LastStop() {
        if (this.Items().Count == 0) {
            return null;
        }
        return (GradientStopDef)this.Items()[this.Items().Count - 1];
    }

    public override RenderedFill BuildFill(RenderContext context) {
        System.Drawing.RectangleF bounds = this.GetBounds(context);
        // The brush exists before its stops are set; with no items SetStops receives null.
        TileBrush brush = this.Fill().CreateBrush(bounds, context, this.Enabled());
        brush.SetStops(this.BuildStops(context));
        ((BrushBase)brush).SetWrapMode(WrapMode.TileFlipXY);
        return brush;
    }

    /// <summary>
    /// Passes the visitor to each stop's color in list order; the shape and offset are not visited.
    /// </summary>
    public override void ApplyTo(EffectVisitor visitor) {
        foreach (GradientStopDef stop in this.Items()) {
            stop.Color().ApplyTo(visitor);
        }
    }

    /// <summary>
    /// Reading Fill() and Offset() here creates defaults on this instance when none were set, so
    /// GetBounds afterwards takes the offset path.
    /// </summary>
    public override EffectBase Clone() {
        GradientFill clone = new GradientFill();
        clone.Enabled(this.Enabled());
        clone.FlipMode(this.FlipMode());
        foreach (GradientStopDef stop in this.Items()) {
            clone.Items().Add(stop.Clone());
        }
        clone.Fill(this.Fill().Clone());
        clone.Offset(this.Offset().Clone());
        return clone;
    }

    public override ArgbColor GetDefaultColor(RenderContext context) {
        return ArgbColor.Empty;
    }

    private System.Drawing.RectangleF GetBounds(RenderContext context) {
        System.Drawing.RectangleF bounds;
        // Reads the field, not Offset(), so no default Transform is created just to measure
        // bounds.
        if (this.offset == null) {
            bounds = context.Bounds();
        }
        else {
            bounds = this.Offset().Apply(context.Bounds());
        }
        return bounds;
    }

    /// <summary>
    /// Order matters: AllocateStops sizes for padding, AddPaddingStops fills slot 0 and the last
    /// slot, and FillStops shifts items by one when a leading stop exists. Items at 0.2, 0.5 and
    /// 1.0 give four slots, slot 0 holding the first color at 0.
    /// </summary>
    private GradientStop[] BuildStops(RenderContext context) {
        if (this.Items().Count == 0) {
            return null;
        }
        GradientStop[] stops = this.AllocateStops();
        this.AddPaddingStops(stops, context);
        this.FillStops(stops, context);
        this.ReverseIfNeeded(stops);
        return stops;
    }

    private void ReverseIfNeeded(GradientStop[] stops) {
        if (this.Fill().IsReversed()) {
            // Only colors move; positions stay. The float bound reaches the middle of an odd
            // length, so length 5 runs i = 0, 1, 2 and swaps slot 2 with itself.
            for (Int32 i = 0; i < stops.Length / 2f; i++) {
                ArgbColor color = stops[i].Color();
                Int32 mirror = stops.Length - 1 - i;
                stops[i] = new GradientStop(stops[mirror].Color(), stops[i].Position());
                stops[mirror] = new GradientStop(color, stops[mirror].Position());
            }
        }
    }

    private GradientStop[] AllocateStops() {
        Int32 count = this.Items().Count;
        if (this.NeedsLeadingStop()) {
            count++;
        }
        if (this.NeedsTrailingStop()) {
            count++;
        }
        return new GradientStop[count];
    }

    private void FillStops(GradientStop[] stops, RenderContext context) {
        Int32 start = !this.NeedsLeadingStop() ? 0 : 1;
        Int32 i = 0;
        while (i < this.Items().Count) {
            GradientStopDef stop = (GradientStopDef)this.Items()[i];
            stops[start + i] = stop.ToGradientStop(context.ColorScheme(), context.ColorMap());
            i++;
        }
    }

    private void AddPaddingStops(GradientStop[] stops, RenderContext context) {
        if (this.NeedsLeadingStop()) {
            // Padding stops reuse the first or last stop's color with the position forced to 0 or
            // 1.
            stops[0] = this.FirstStop().ToGradientStop(0f, context.ColorScheme(), context.ColorMap());
        }
        if (this.NeedsTrailingStop()) {
            stops[stops.Length - 1] = this.LastStop().ToGradientStop(1f, context.ColorScheme(), context.ColorMap());
        }
    }
}
