/*
 * Applies a shape's rotation and flip to a shared canvas when the renderer is constructed, then
 * fills, outlines and labels the shape through DrawShape. The constructor picks a rotation or
 * matrix transform from the shape's Style, so it has to run before any drawing, and the transform
 * stays on the canvas for later calls. Subclasses supply the geometry by overriding
 * CreateBasePath, which FillShape and DrawOutline both call; the base version returns an empty
 * path. Left and Top are shared state: RotateCanvas centers on them, and DrawShape shifts them by
 * a text inset before filling.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer7 : IDisposable
{
    /// <summary>
    /// Adjustment values are divided by this unit to become fractions of a dimension, so 12500
    /// reads as 12500 / 100000 = 0.125.
    /// </summary>
    protected const float AdjustmentUnit = 100000.0f;
    /// <summary>
    /// current graphics
    /// </summary>
    protected Canvas Canvas;
    /// <summary>
    /// Set once by Dispose2, which returns early on later calls.
    /// </summary>
    protected bool IsDisposed;//whether the objects has been disposed
    /// <summary>
    /// The left-top coordinate of shape
    /// </summary>
    protected float Left;
    /// <summary>
    /// Left and Top start at the constructor's position, DrawShape moves them up and left by the
    /// text inset, and RotateCanvas uses their current values.
    /// </summary>
    protected float Top;

    /// <summary>
    /// Shape object.
    /// </summary>
    protected ShapeStyle5 Shape;

    protected float Padding;
    /// <summary>
    /// Keep the constructor's position, which DrawShape does not change when it shifts Left and
    /// Top.
    /// </summary>
    protected float OriginalLeft;
    protected float OriginalTop;

    /// <summary>
    /// Leaves Canvas and Shape null, but DrawShape, DrawLabel and RotateCanvas dereference both, so
    /// they must be set before drawing.
    /// </summary>
    internal ShapeRenderer7()
    {
    }

    /// <summary>
    /// constructor of root shape drawing class
    /// </summary>
    internal ShapeRenderer7(Canvas canvas, float left, float top, ShapeStyle5 shape)
    {
        this.Padding = 0;
        this.Canvas = canvas;
        this.Shape = shape;

        this.Left = left;
        this.Top = top;

        this.OriginalLeft = Left;
        this.OriginalTop = Top;

        // In the line and default branches only rotations above zero are applied, so zero or
        // negative values leave the canvas untouched.
        switch (Shape.Style)
        {
            case CellErrorValue.Line:
            case CellErrorValue.StraightConnector1:
                // A line rotates about its box center only when swapOnRotation or isRotatable is
                // set; otherwise it is drawn unrotated.
                if (this.Shape.Rotation() > 0)
                {
                    if (this.Shape.swapOnRotation == true)
                    {
                        this.RotateCanvas(shape.Rotation());
                    }
                    else if (this.Shape.isRotatable == true)
                    {
                        this.RotateCanvas(shape.Rotation());
                    }
                }
                break;
            case CellErrorValue.BentConnector2:
            case CellErrorValue.BentConnector3:
            case CellErrorValue.BentConnector4:
            case CellErrorValue.BentConnector5:
            case CellErrorValue.CurvedConnector2:
            case CellErrorValue.CurvedConnector3:
            case CellErrorValue.CurvedConnector4:
            case CellErrorValue.CurvedConnector5:
                // Connectors always get the combined flip-and-rotation matrix, even at zero
                // rotation, so their flips still mirror them; the matrix is disposed once it has
                // been multiplied in.
                Matrix transform = this.CreateTransformMatrix(this.Shape);
                Canvas.MultiplyTransform(transform);
                transform.Dispose();
                break;
            case CellErrorValue.Ribbon:
                // An unflipped Ribbon gets 180 added to its stored rotation, and it is rotated
                // even when the original rotation is 0. That sum is written back into the shape,
                // so later Rotation() reads return it. A flipped Ribbon rotates only above zero,
                // and Ribbon2 below follows the same rule with the flip test inverted.
                if (this.Shape.IsFlipVertical() == true)
                {
                    if (this.Shape.Rotation() > 0) this.RotateCanvas(this.Shape.Rotation());
                }
                else
                {
                    this.Shape.Rotation(this.Shape.Rotation() + 180);
                    this.RotateCanvas(this.Shape.Rotation());
                }
                break;
            case CellErrorValue.Ribbon2:
                if (this.Shape.IsFlipVertical() == true)
                {
                    this.Shape.Rotation(this.Shape.Rotation() + 180);
                    this.RotateCanvas(this.Shape.Rotation());
                }
                else
                {
                    if (this.Shape.Rotation() > 0) this.RotateCanvas(this.Shape.Rotation());
                }
                break;
            default:
                if (this.Shape.Rotation() > 0)
                {
                    if (this.Shape.swapOnRotation == true)
                    {
                        this.RotateCanvas(shape.Rotation());
                    }
                    else if (this.Shape.isRotatable == true)
                    {
                        this.RotateCanvas(shape.Rotation());
                    }
                    else
                    {
                        // Shapes that are neither rotatable nor swapped use CreateRotationMatrix,
                        // whose center comes from the shape's X and Y rather than from Left and
                        // Top.
                        Matrix rotation = this.CreateRotationMatrix(this.Shape);
                        Canvas.MultiplyTransform(rotation);
                        rotation.Dispose();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Rotates about the shape center. For sideways angles (45 to under 135, or 225 to under 315)
    /// the center's X and Y are swapped, and a translation prepended by Matrix.Translate's default
    /// order shifts by the half-size difference. Example: X=10, Y=20, W=100, H=40 at 90 degrees
    /// gives center (40, 60) and translation (20-50, 50-20) = (-30, 30).
    /// </summary>
    private Matrix CreateRotationMatrix(ShapeStyle5 shape)
    {
        Matrix matrix = new Matrix();
        int rotation = shape.Rotation();
        bool isSideways = (rotation >= 45 && rotation < 135) || (rotation >= 225 && rotation < 315);
        float centerX;
        float centerY;
        if (isSideways)
        {
            centerX = shape.Y() + shape.Height() / 2.0f;
            centerY = shape.X() + shape.Width() / 2.0f;
        }
        else
        {
            centerX = shape.X() + shape.Width() / 2.0f;
            centerY = shape.Y() + shape.Height() / 2.0f;
        }
        matrix.RotateAt(rotation, new PointF(centerX, centerY));
        if (isSideways)
        {
            matrix.Translate(shape.Height() / 2.0f - shape.Width() / 2.0f, shape.Width() / 2.0f - shape.Height() / 2.0f);
        }
        return matrix;
    }

    /// <summary>
    /// Subclasses return their outline in canvas coordinates; the empty base path means fill and
    /// outline draw nothing.
    /// </summary>
    internal virtual System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
    {
        return new System.Drawing.Drawing2D.GraphicsPath();
    }

    internal virtual void DrawOutline(Canvas canvas, float x, float y, float width, float height)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(x, y, width, height);
        // The outline path is stored on Shape.Path, while FillShape keeps its path local.
        System.Drawing.Drawing2D.GraphicsPath path = this.CreateBasePath(bounds);
        this.Shape.Path = path;
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = canvas.SmoothingMode();
        System.Drawing.Pen pen = CapRenderer.CreatePen(this.Shape.Line());
        // Anti-aliasing is turned on only for lines of weight 2.0 or more, and the saved smoothing
        // mode is restored after drawing so later canvas users see it unchanged.
        if (this.Shape.Line().Weight() >= 2.0f)
        {
            canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.HighQuality);
        }
        canvas.DrawPath(pen, path);
        canvas.SetSmoothingMode(smoothingMode);
    }

    internal virtual void FillShape(Canvas canvas, float x, float y, float width, float height)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(x, y, width, height);
        System.Drawing.Drawing2D.GraphicsPath path = this.CreateBasePath(bounds);
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = canvas.SmoothingMode();
        System.Drawing.Brush brush = CapRenderer.CreatePathBrush(this.Shape.GetFill(), path);
        // Fills are always anti-aliased, unlike outlines, and the prior mode is restored
        // afterward.
        canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.HighQuality);
        canvas.FillPath(brush, path);
        canvas.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Builds a pill shape. A wide box gets half circles with a diameter equal to its height at
    /// each end: a 100x40 box at (0,0) gets arcs in (0,0,40,40) from 90 degrees for 180, and in
    /// (60,0,40,40) from 270 for 180. A tall box gets top and bottom half circles, and a square
    /// gets a circle.
    /// </summary>
    internal System.Drawing.Drawing2D.GraphicsPath CreateCapsulePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        try
        {
            if (bounds.Width > bounds.Height)
            {
                float diameter = bounds.Height;
                System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
                System.Drawing.RectangleF arcBounds = new RectangleF(bounds.Location, size);
                path.AddArc(arcBounds, 90, 180);
                arcBounds.X = bounds.Right - diameter;
                path.AddArc(arcBounds, 270, 180);
            }
            else if (bounds.Width < bounds.Height)
            {
                float diameter = bounds.Width;
                System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
                System.Drawing.RectangleF arcBounds = new RectangleF(bounds.Location, size);
                path.AddArc(arcBounds, 180, 180);
                arcBounds.Y = bounds.Bottom - diameter;
                path.AddArc(arcBounds, 0, 180);
            }
            else
            {
                path.AddEllipse(bounds);
            }
        }
        catch
        {
            // Any exception from the arc calls falls back to a plain ellipse in the same path.
            path.AddEllipse(bounds);
        }
        finally
        {
            // Closing the figure joins the two arcs with straight sides, and it runs on every
            // branch.
            path.CloseFigure();
        }
        return path;
    }

    /// <summary>
    /// Computes how far a callout's text box sits up and left of its layout bounds. Both insets
    /// stay zero for any other style or with fewer than two adjustment values.
    /// </summary>
    internal static void GetTextInset(ShapeStyle5 shape, out float insetX, out float insetY)
    {
        insetX = 0.0f;
        insetY = 0.0f;
        if (shape.Style != CellErrorValue.WedgeRRectCallout && shape.Style != CellErrorValue.WedgeRectCallout)
        {
            return;
        }
        if (shape.Adjustments.Values.Count > 1)
        {
            // The value is truncated to int and only its sign matters. A layout width of 150 with
            // a bounds width of 100 and no horizontal flip gives insetX = 50; a horizontal flip
            // leaves it at 0.
            int adjustment = (int)shape.Adjustments.Values[0];
            if (adjustment < 0)
            {
                System.Drawing.RectangleF outerBounds = shape.ComputeLayoutBounds;
                if (outerBounds.Width > shape.Bounds().Width && !shape.IsFlipHorizontal())
                {
                    insetX = outerBounds.Width - shape.Bounds().Width;
                }
            }
            adjustment = (int)shape.Adjustments.Values[1];
            if (adjustment < 0)
            {
                System.Drawing.RectangleF outerBounds = shape.ComputeLayoutBounds;
                if (outerBounds.Height > shape.Bounds().Height)
                {
                    // With a vertical flip the inset is the full bounds height; otherwise it is
                    // the height difference.
                    if (shape.IsFlipVertical())
                    {
                        insetY = shape.Bounds().Height;
                    }
                    else
                    {
                        insetY = outerBounds.Height - shape.Bounds().Height;
                    }
                }
            }
        }
    }

    internal virtual void DrawShape()
    {
        float insetX = 0;
        float insetY = 0;

        // The inset applies only when the shape has a parent whose Kind is 0.
        if (this.Shape.parent != null)
        {
            if (this.Shape.parent.Kind == 0)
            {
                GetTextInset(this.Shape, out insetX, out insetY);
            }
        }
        // The subtraction writes into the fields, so repeated DrawShape calls on one renderer keep
        // shifting the position.
        Left -= insetX;
        Top -= insetY;

        // Fill runs before outline so the stroke lies on top, and each is skipped when its style
        // is empty while the label is always drawn. The size comes from Shape.Bounds() and the
        // position from the shifted Left and Top.
        if (!this.Shape.GetFill().IsEmpty())
        {
            FillShape(Canvas, Left, Top, this.Shape.Bounds().Width, this.Shape.Bounds().Height);
        }
        if (!this.Shape.Line().IsEmpty())
        {
            DrawOutline(Canvas, Left, Top, this.Shape.Bounds().Width, this.Shape.Bounds().Height);
        }
        DrawLabel();
    }

    internal virtual void DrawLabel()
    {
        float padding = 0;

        // The label box comes from Shape.Bounds() rather than Left and Top, so the text inset does
        // not move it.
        System.Drawing.RectangleF bounds = this.Shape.Bounds();
        if (!this.Shape.Line().IsEmpty())
        {
            // Shrinks the box by half the line weight per side so text stays inside the stroke:
            // weight 4 trims 2 from each edge, and 4 from both width and height.
            bounds.Inflate(-(this.Shape.Line().Weight() / 2.0f), -(this.Shape.Line().Weight() / 2.0f));
        }
        padding = CapRenderer.MeasureFontPadding(this.Shape.Font());
        // Right and Distributed alignments move the box right by the font padding, alignment 0 and
        // Justify narrow it instead, and any other alignment keeps it as is.
        if (this.Shape.GetHorizontalAlignment() == ShapeStyleKind.Right)
        {
            bounds.X += padding;
        }
        else if (this.Shape.GetHorizontalAlignment() == ShapeStyleKind.Distributed)
        {
            bounds.X += padding;
        }
        else if (this.Shape.GetHorizontalAlignment() == 0)
        {
            bounds.Width -= padding;
        }
        else if (this.Shape.GetHorizontalAlignment() == ShapeStyleKind.Justify)
        {
            bounds.Width -= padding;
        }
        if (bounds.Height < this.Shape.Font().Height)
        {
            // A box shorter than the font grows to font height and stays centered: height 10 with
            // font height 16 gives offset 3, so Y moves up 3 and the height becomes 16.
            float offset = (this.Shape.Font().Height - bounds.Height) / 2.0f;
            bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - offset, bounds.Width, this.Shape.Font().Height);
        }
        CapRenderer.DrawRotatedText(this.Canvas, this.Shape, bounds, this.Shape.Text(), this.Shape.GetTextFormat(), this.Shape.Font(), this.Shape.TextColor(), this.Shape.GetHorizontalAlignment(), this.Shape.GetVerticalAlignment());
    }

    /// <summary>
    /// Rotates the canvas about the center of the box at Left, Top with the shape's size, by moving
    /// the center to the origin, rotating and moving back. Left=10, Top=20 and 100x40 give center
    /// (60, 40).
    /// </summary>
    private void RotateCanvas(int angle)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(Left, Top, Shape.Bounds().Width, Shape.Bounds().Height);
        System.Drawing.PointF center = new System.Drawing.PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
        Canvas.TranslateTransform(center.X, center.Y);
        Canvas.RotateTransform(angle);
        Canvas.TranslateTransform(-center.X, -center.Y);
    }

    /// <summary>
    /// Builds a flip matrix, then rotates it about the shape center, with the center swapped for
    /// sideways angles as in CreateRotationMatrix. A flip scales by -1 with an offset of twice the
    /// center, which mirrors around it: flipped horizontally with centerX 60, x = 10 maps to 110.
    /// </summary>
    internal Matrix CreateTransformMatrix(ShapeStyle5 shape)
    {
        int rotation = shape.Rotation();
        bool isSideways = (rotation >= 45 && rotation < 135) || (rotation >= 225 && rotation < 315);
        float centerX;
        float centerY;
        if (isSideways)
        {
            centerX = shape.Y() + shape.Height() / 2.0f;
            centerY = shape.X() + shape.Width() / 2.0f;
        }
        else
        {
            centerX = shape.X() + shape.Width() / 2.0f;
            centerY = shape.Y() + shape.Height() / 2.0f;
        }
        Matrix matrix = new Matrix(
            shape.IsFlipHorizontal() ? -1 : 1,
            0f,
            0f,
            shape.IsFlipVertical() ? -1 : 1,
            shape.IsFlipHorizontal() ? centerX * 2f : 0f,
            shape.IsFlipVertical() ? centerY * 2f : 0f);
        // When exactly one flip is set, the mirror reverses the turning direction, so the angle is
        // negated; two flips cancel each other out.
        matrix.RotateAt((shape.IsFlipHorizontal() ^ shape.IsFlipVertical() ? -rotation : rotation), new PointF(centerX, centerY));
        if (isSideways)
        {
            // Rotatable or swapped shapes get a translation only at exactly 270 degrees with no
            // flips, while other sideways shapes get the same half-size shift as
            // CreateRotationMatrix.
            if (shape.isRotatable || shape.swapOnRotation)
            {
                if (rotation == 270 && !shape.IsFlipVertical() && !shape.IsFlipHorizontal())
                {
                    matrix.Translate(shape.Height() / 2.0f - shape.Width() / 2.0f, shape.X() + shape.Width() / 2.0f);
                }
            }
            else
            {
                matrix.Translate(shape.Height() / 2.0f - shape.Width() / 2.0f, shape.Width() / 2.0f - shape.Height() / 2.0f);
            }
        }
        return matrix;
    }

    #region IDisposable Members

    public void Dispose()
    {
        this.Dispose2(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only marks the renderer disposed, and the finalizer calls it as well.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        if (this.IsDisposed)
        {
            return;
        }
        this.IsDisposed = true;
    }

    #endregion

    ~ShapeRenderer7()
    {
        this.Dispose2(true);
    }
}
