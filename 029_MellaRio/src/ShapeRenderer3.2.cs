/*
 * Draws one laid-out shape on a Canvas: the constructor stores the canvas, position and item, then
 * immediately applies a rotation, flip or no transform to the canvas according to the shape kind.
 * RenderShape is then called to fill the shape, stroke its outline and draw its text through that
 * same canvas, so the transform must be in place before drawing starts. CreateShapePath supplies
 * the geometry shared by fill and outline and is virtual, so a derived renderer can provide a real
 * outline. PosX and PosY are shared state: RenderShape shifts them and RotateAroundCenter pivots
 * on them.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class ShapeRenderer3 : System.IDisposable
{
    protected const float MaxExtent = 100000;

    /// <summary>
    /// Canvas that receives the constructor's transform and every later fill, outline and text
    /// call.
    /// </summary>
    protected Canvas Target;

    protected bool IsDisposed = false;

    /// <summary>
    /// Top-left of the drawn box; RenderShape moves it by the centre offset before filling and
    /// outlining.
    /// </summary>
    protected float PosX, PosY;

    protected LayoutItem Shape;

    protected float Angle;

    /// <summary>
    /// StartX and StartY keep the position given to the constructor, even after RenderShape shifts
    /// PosX and PosY.
    /// </summary>
    protected float StartX;

    protected float StartY;

    internal ShapeRenderer3(
    )
    {
    }

    /// <summary>
    /// The transform is set here rather than in RenderShape, so anything drawn later through Target
    /// is already rotated or mirrored. BlockArc and RightBrace get no transform, while the arrow
    /// kinds get the full mirror-and-rotate matrix from CreateTransform.
    /// </summary>
    internal ShapeRenderer3(Canvas context, float left, float top, LayoutItem shape)
    {
        ShapeKind5 kind = default;
        Angle = 0;
        Target = context;
        Shape = shape;
        PosX = left;
        PosY = top;
        StartX = PosX;
        StartY = PosY;
        kind = Shape.Command();
        switch (kind)
        {
            case ShapeKind5.BlockArc:
            case ShapeKind5.RightBrace:
                break;
            case ShapeKind5.Arrow:
            case ShapeKind5.LeftArrow:
            case ShapeKind5.UpArrow:
            case ShapeKind5.DownArrow:
            case ShapeKind5.LeftRightArrow:
            case ShapeKind5.UpDownArrow:
            case ShapeKind5.QuadArrow:
            case ShapeKind5.LeftRightUpArrow:
                Target.SetTransform(this.CreateTransform(Shape));
                break;
            case ShapeKind5.RightArrowCallout:
                if (Shape.IsHidden())
                {
                    if (Shape.Rotation() > 0)
                    {
                        this.RotateAroundCenter(Shape.Rotation());
                    }
                }
                else
                {
                    // A visible right-arrow callout is always turned half a turn further; the item
                    // keeps its stored angle.
                    this.RotateAroundCenter(Shape.Rotation() + 180);
                }
                break;
            case ShapeKind5.LeftArrowCallout:
                if (Shape.IsHidden())
                {
                    // For left-arrow callouts this is reversed from the right-arrow case: the
                    // extra 180 applies when the item is hidden.
                    this.RotateAroundCenter(Shape.Rotation() + 180);
                }
                else if (Shape.Rotation() > 0)
                {
                    this.RotateAroundCenter(Shape.Rotation());
                }
                break;
            default:
                // Items with zero or negative rotation leave the canvas untransformed.
                if (Shape.Rotation() <= 0)
                {
                    break;
                }

                // For items with aoos or isEdited set, the pivot is the PosX/PosY box; otherwise
                // it is the item's own offset and content size.
                if (Shape.aoos || Shape.isEdited)
                {
                    this.RotateAroundCenter(shape.Rotation());
                }
                else
                {
                    Target.SetTransform(this.GetRotationMatrix(Shape));
                }
                break;
        }
    }

    /// <summary>
    /// Rotates about the content centre. For angles in [45,135) or [225,315) the box is treated as
    /// turned sideways, so X and Y are swapped when finding the centre and a half-difference shift
    /// is added. Example: content 100x40 at offset (0,0), rotation 90 gives centre (20,50) and
    /// shift (-30,30).
    /// </summary>
    private Matrix GetRotationMatrix(LayoutItem item)
    {
        int rotation = 0;
        Matrix matrix = new Matrix();
        float cx = 0, cy = 0;
        rotation = item.Rotation();
        bool sideways = (rotation >= 45 && rotation < 135) || (rotation >= 225 && rotation < 315);
        if (sideways)
        {
            cx = item.OffsetY() + item.ContentHeight() / 2f;
            cy = item.OffsetX() + item.ContentWidth() / 2f;
        }
        else
        {
            cx = item.OffsetX() + item.ContentWidth() / 2f;
            cy = item.OffsetY() + item.ContentHeight() / 2f;
        }

        matrix.RotateAt(rotation, new PointF(cx, cy));
        if (sideways)
        {
            matrix.Translate(item.ContentHeight() / 2f - item.ContentWidth() / 2f,
                item.ContentWidth() / 2f - item.ContentHeight() / 2f);
        }

        return matrix;
    }

    /// <summary>
    /// The base path is empty, so FillShape and DrawOutline draw nothing unless this is overridden.
    /// </summary>
    internal virtual GraphicsPath CreateShapePath(RectangleF rect)
    {
        return new GraphicsPath();
    }

    /// <summary>
    /// The path is stored on the item through SetOutline before drawing. Smoothing is raised only
    /// when aiff() is 2 or more, and the previous mode is restored afterwards.
    /// </summary>
    internal virtual void DrawOutline(Canvas context,
        float left,
        float top,
        float width,
        float height)
    {
        RectangleF rect = new RectangleF(left, top, width, height);
        GraphicsPath path = this.CreateShapePath(rect);
        Shape.SetOutline(path);
        SmoothingMode pre = context.SmoothingMode();
        var p = CapRenderer.CreatePen(Shape.PaddingCalc());
        if (Shape.PaddingCalc().aiff() >= 2)
        {
            context.SetSmoothingMode(SmoothingMode.AntiAlias);
            context.SetSmoothingMode(SmoothingMode.HighQuality);
        }

        context.DrawPath(p, path);
        context.SetSmoothingMode(pre);
    }

    /// <summary>
    /// The brush is built from the item's layout handler and the path. Unlike the outline, the fill
    /// is always drawn with smoothing on, and the prior mode is restored afterwards.
    /// </summary>
    internal virtual void FillShape(Canvas g,
        float left,
        float top,
        float width,
        float height)
    {
        RectangleF rect = new RectangleF(left, top, width, height);
        GraphicsPath path = this.CreateShapePath(rect);
        SmoothingMode pre = g.SmoothingMode();
        Brush brush = CapRenderer.CreatePathBrush(Shape.LayoutHandler(), path);
        g.SetSmoothingMode(SmoothingMode.AntiAlias);
        g.SetSmoothingMode(SmoothingMode.HighQuality);
        g.FillPath(brush, path);
        g.SetSmoothingMode(pre);
    }

    /// <summary>
    /// Builds a stadium: two half-circles whose diameter is the shorter side, joined across the
    /// longer side. Example: a 100x40 box at (0,0) gets arcs in (0,0,40,40) sweeping 90→270 and in
    /// (60,0,40,40) sweeping 270→450. A square becomes an ellipse. If adding arcs throws, an
    /// ellipse is used instead, and the figure is closed in every case.
    /// </summary>
    internal GraphicsPath CreateCapsulePath(RectangleF rect)
    {
        GraphicsPath path = new GraphicsPath();
        try
        {
            if (rect.Width > rect.Height)
            {
                float size = rect.Height;
                SizeF arcSize = new SizeF(size, size);
                RectangleF arc = new RectangleF(rect.Location, arcSize);
                path.AddArc(arc, 90, 180);
                arc.X = rect.Right - size;
                path.AddArc(arc, 270, 180);
            }
            else if (rect.Width < rect.Height)
            {
                float size = rect.Width;
                SizeF arcSize = new SizeF(size, size);
                RectangleF arc = new RectangleF(rect.Location, arcSize);
                path.AddArc(arc, 180, 180);
                arc.Y = rect.Bottom - size;
                path.AddArc(arc, 0, 180);
            }
            else
            {
                path.AddEllipse(rect);
            }
        }
        catch
        {
            path.AddEllipse(rect);
        }
        finally
        {
            path.CloseFigure();
        }

        return path;
    }

    /// <summary>
    /// Both outputs stay zero unless the item is one of the two flowchart process kinds and kqt has
    /// at least two entries. A negative first entry gives the amount by which the draw-bounds width
    /// exceeds the offset-bounds width. Example: 120 against 100 gives offsetX 20. The second entry
    /// does the same for height.
    /// </summary>
    internal static void ComputeCenterOffset(LayoutItem item, out float offsetX, out float offsetY)
    {
        int index;
        offsetX = 0;
        offsetY = 0f;
        if (item.Command() != ShapeKind5.FlowChartAlternateProcess
            && item.Command() != ShapeKind5.FlowChartProcess)
        {
            return;
        }

        if (item.placement.kqt.Count <= 1)
        {
            return;
        }

        index = (int)item.placement.kqt[0];
        if (index < 0)
        {
            RectangleF rect = item.ResolveDrawBounds();
            if (rect.Width > item.OffsetBounds().Width)
            {
                offsetX = rect.Width - item.OffsetBounds().Width;
            }
        }

        index = (int)item.placement.kqt[1];
        if (index < 0)
        {
            RectangleF usedRectangles = item.ResolveDrawBounds();
            if (usedRectangles.Height > item.OffsetBounds().Height)
            {
                offsetY = usedRectangles.Height - item.OffsetBounds().Height;
            }
        }
    }

    /// <summary>
    /// The offset is applied only when aoor exists and its Kind() is 0. It is subtracted, so the
    /// box moves left and up; for example, PosX 50 with offsetX 20 becomes 30. Fill, outline and
    /// text are drawn in that order, so the outline lies over the fill and the text lies on top.
    /// </summary>
    internal virtual void RenderShape()
    {
        float x = 0f;
        float y = 0f;
        if (Shape.aoor != null && Shape.aoor.Kind() == 0)
        {
            ComputeCenterOffset(this.Shape, out x, out y);
        }

        PosX = PosX - x;
        PosY = PosY - y;

        if (!Shape.LayoutHandler().abqf())
        {
            this.FillShape(Target, PosX, PosY, Shape.OffsetBounds().Width, Shape.OffsetBounds().Height);
        }

        if (!Shape.PaddingCalc().aiey())
        {
            this.DrawOutline(Target, PosX, PosY, Shape.OffsetBounds().Width, Shape.OffsetBounds().Height);
        }

        this.RenderContent();
    }

    /// <summary>
    /// When an outline is drawn, the text box shrinks by half the pen width on every side so text
    /// stays inside the stroke. Font padding shifts X for left or distributed indent and trims
    /// width for alignment 0 or right indent.
    /// </summary>
    internal virtual void RenderContent()
    {
        float delta = 0;
        RectangleF rect;
        rect = Shape.OffsetBounds();
        if (!Shape.PaddingCalc().aiey())
        {
            rect.Inflate(-(Shape.PaddingCalc().aiff() / 2f), -(Shape.PaddingCalc().aiff() / 2f));
        }

        delta = CapRenderer.MeasureFontPadding(Shape.Font());
        if (Shape.Alignment() == ShapeKind2.LeftIndent || Shape.Alignment() == ShapeKind2.DistributedIndent)
        {
            rect.X += delta;
        }
        else if (Shape.Alignment() == 0 || Shape.Alignment() == ShapeKind2.RightIndent)
        {
            rect.Width -= delta;
        }

        // A box shorter than one line grows to the font height, centred on the old box. Example:
        // height 10 with font height 16 moves Y up by 3.
        if (rect.Height < Shape.Font().Height)
        {
            float diff = (Shape.Font().Height - rect.Height) / 2f;
            rect = new RectangleF(rect.X, rect.Y - diff, rect.Width, Shape.Font().Height);
        }

        GeometryHelper3.mxo(Target,
            Shape,
            rect,
            Shape.Text(),
            Shape.Orientation(),
            Shape.Font(),
            Shape.Color(),
            Shape.Alignment(),
            Shape.VerticalAlignment());
    }

    /// <summary>
    /// Translate, rotate, translate back, so the rotation pivots on the centre of the box at
    /// PosX/PosY with the offset-bounds size.
    /// </summary>
    private void RotateAroundCenter(int angle)
    {
        RectangleF rect = new RectangleF(PosX, PosY, Shape.OffsetBounds().Width, Shape.OffsetBounds().Height);
        PointF tPoint = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        Target.TranslateTransform(tPoint.X, tPoint.Y);
        Target.RotateTransform(angle);
        Target.TranslateTransform(-tPoint.X, -tPoint.Y);
    }

    /// <summary>
    /// Builds the transform applied to the arrow kinds.
    /// </summary>
    internal Matrix CreateTransform(LayoutItem item)
    {
        float centerX = 0, centerY = 0;
        Matrix m;
        int degree = 0;
        bool sideways = (item.Rotation() >= 45 && item.Rotation() < 135)
            || (item.Rotation() >= 225 && item.Rotation() < 315);
        if (sideways)
        {
            centerX = item.OffsetY() + item.ContentHeight() / 2f;
            centerY = item.OffsetX() + item.ContentWidth() / 2f;
        }
        else
        {
            centerX = item.OffsetX() + item.ContentWidth() / 2f;
            centerY = item.OffsetY() + item.ContentHeight() / 2f;
        }

        // IsFrozen mirrors across the vertical line through the centre: x becomes 2·centerX − x,
        // so with centerX 50 a point at 30 maps to 70. IsHidden does the same vertically.
        m = new Matrix((item.IsFrozen()) ? -1 : 1, 0, 0, (item.IsHidden()) ? -1 : 1,
            (item.IsFrozen()) ? (centerX * 2f) : 0,
            (item.IsHidden()) ? (centerY * 2f) : 0);
        // Exactly one mirror reverses the visual turning direction, so the angle is negated to
        // compensate; two mirrors cancel.
        degree = (item.IsFrozen() ^ item.IsHidden()) ? -(item.Rotation()) : item.Rotation();
        m.RotateAt(degree, new PointF(centerX, centerY));
        if (sideways)
        {
            // Edited or aoos items get a different correction, applied only at 270 with no mirror.
            if (!item.isEdited && !item.aoos)
            {
                m.Translate(item.ContentHeight() / 2f - item.ContentWidth() / 2f, item.ContentWidth() / 2f - item.ContentHeight() / 2f);
            }
            else if (item.Rotation() == 270 && !item.IsHidden() && !item.IsFrozen())
            {
                m.Translate(item.ContentHeight() / 2f - item.ContentWidth() / 2f, item.OffsetX() + item.ContentWidth() / 2f);
            }
        }

        return m;
    }

    /// <summary>
    /// SuppressFinalize stops the finalizer from calling ReleaseResources a second time after
    /// explicit disposal.
    /// </summary>
    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only sets the flag, once; repeated calls change nothing.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing)
    {
        if (!IsDisposed)
        {
            IsDisposed = true;
        }
    }

    ~ShapeRenderer3()
    {
        this.ReleaseResources(true);
    }
}
