/*
 * Abstract drawing surface for metafile rendering, covering shapes, paths, text, images, clipping,
 * saved states, fill and region modes and transforms, with every operation left for a concrete
 * renderer to supply. The constructor builds a PositionTracker from the given bounds, this
 * renderer and the record flag, and exposes it as Recorder. Initialize is an empty hook that
 * subclasses may override.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System.Drawing;

internal abstract class MetafileRenderer
{
    /// <summary>
    /// Assigned once in the constructor and never replaced, so Recorder returns the same tracker
    /// for the renderer's lifetime.
    /// </summary>
    private readonly PositionTracker positionTracker;

    public PositionTracker Recorder
    {
        get { return positionTracker; }
    }

    /// <summary>
    /// Arcs and pies take their bounding rectangle plus start and end points rather than angles.
    /// </summary>
    internal abstract void DrawArc(RectangleF bounds, PointF start, PointF end);

    internal abstract void DrawPie(RectangleF bounds, PointF start, PointF end);

    internal abstract void DrawEllipse(RectangleF bounds);

    internal abstract void DrawString(PointF origin, string text, SizeF[] glyphSizes, GdiGraphicsMode graphicsMode, float scaleX, float scaleY);

    internal abstract void FillEllipse(RectangleF bounds);

    internal abstract void ApplyRecord(MetafileRecord record, PenDefinition pen, BrushBase brush);

    internal abstract void MoveTo(PointF point);

    internal abstract void FillPie(RectangleF bounds, PointF start, PointF end);

    internal abstract void DrawPolygon(PointF[] points);

    internal abstract void DrawLines(PointF[] points);

    internal abstract void FillPolygon(PointF[] points);

    internal abstract void DrawPolyPolygon(PointF[][] polygons);

    internal abstract void FillPolyPolygon(PointF[][] polygons);

    internal abstract void FillRectangle(RectangleF bounds);

    internal abstract void SetFrameSize(RectangleF frame, SizeF size);

    internal abstract void DrawTextAt(PointF point, ColorValue2 color);

    internal abstract void DrawImage(RectangleF destination, RectangleF source, byte[] imageData);

    internal abstract void SetClipRect(RectangleF bounds);

    internal abstract void DrawImageWithAttributes(RectangleF destination, RectangleF source, TransformMatrix3 transform, byte[] imageData);

    internal abstract void SaveState();

    internal abstract void RestoreState();

    internal abstract void ResetClip();

    internal abstract void BeginPath();

    internal abstract void EndPath();

    internal abstract void ClosePath();

    internal abstract void ResetTransform();

    internal abstract void SetRegionMode(GdiRegionMode mode);

    internal abstract void SetFillMode(GdiFillMode mode);

    public abstract void SetAntialiasing(bool enabled);

    internal virtual void Initialize()
    {
    }

    /// <summary>
    /// The tracker receives this before any subclass constructor body runs, so subclass fields
    /// still hold their defaults at that moment.
    /// </summary>
    protected MetafileRenderer(Bounds3 bounds, bool record)
    {
        positionTracker = new PositionTracker(bounds, this, record);
    }
}
