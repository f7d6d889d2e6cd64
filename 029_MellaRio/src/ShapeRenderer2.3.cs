/*
 * Renders one ShapeNode onto a Canvas in three stages. The constructor multiplies a rotation, flip
 * or orientation transform into the canvas, picked by the type that Item.apwj() reports. Render
 * then fills and strokes the path from CreatePath and lays out text through RenderItem. Location
 * comes from OriginX and OriginY, size from Item.Bounds, and the transform helpers and paint
 * methods all read these shared fields. The base CreatePath returns an empty path, so derived
 * renderers supply the geometry by overriding it. RenderItem calls Canvas.ResetTransform before
 * placing text, so the constructor's transform serves the fill and outline.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer2 : IDisposable
{
    /// <summary>
    /// 360 degrees times 60 minutes per degree.
    /// </summary>
    protected const float ArcMinutesPerTurn = 21600;

    protected Canvas Canvas;

    protected bool IsDisposed;

    protected float OriginX = 0;

    protected float OriginY = 0;

    protected ShapeNode Item;

    protected float Offset = 0;

    /// <summary>
    /// Set to the origin by the full constructor.
    /// </summary>
    protected float CurrentX = 0;

    protected float CurrentY = 0;

    /// <summary>
    /// Leaves Canvas and Item unset, so they must be assigned before Render or any transform helper
    /// runs, since those read both.
    /// </summary>
    internal ShapeRenderer2()
    {
    }

    internal ShapeRenderer2(Canvas canvas, float originX, float originY, ShapeNode item)
    {
        Offset = 0;
        Canvas = canvas;
        Item = item;
        OriginX = originX;
        OriginY = originY;
        CurrentX = OriginX;
        CurrentY = OriginY;

        switch (Item.apwj())
        {
            case CellErrorValue.NotPrimitive:
                if (Item.Rotation == 270)
                {
                    Rotate(180);
                    return;
                }
                // Any NotPrimitive angle other than 270 rotates by the shape's own angle; 270 is
                // replaced by a half turn about the center.
                Rotate(item.Rotation);
                return;
            case CellErrorValue.Line:
            case CellErrorValue.StraightConnector1:
                // Whichever of apvg() or apve() is tested first decides the branch. If apvg() is
                // at most apvf().afuv(), the line rotates about its center. Failing that, if
                // apve() is at most that value, it is mirrored. Otherwise it gets the full
                // rotation matrix.
                if (Item.apvg() <= Item.apvf().afuv())
                {
                    Rotate(Item.Rotation);
                    return;
                }
                if (Item.apve() <= Item.apvf().afuv())
                {
                    Matrix flip = CreateFlipMatrix(Item);
                    Canvas.MultiplyTransform(flip);
                    flip.Dispose();
                    return;
                }
                Matrix rotation = CreateRotationMatrix(Item);
                Canvas.MultiplyTransform(rotation);
                rotation.Dispose();
                return;
            case CellErrorValue.BentConnector2:
            case CellErrorValue.BentConnector3:
            case CellErrorValue.BentConnector4:
            case CellErrorValue.BentConnector5:
            case CellErrorValue.CurvedConnector2:
            case CellErrorValue.CurvedConnector3:
            case CellErrorValue.CurvedConnector4:
            case CellErrorValue.CurvedConnector5:
                // Connectors combine their mirror flags and rotation in one matrix, so a flipped
                // connector turns the opposite way.
                Matrix orientation = CreateOrientationMatrix(Item);
                Canvas.MultiplyTransform(orientation);
                orientation.Dispose();
                return;
            case CellErrorValue.Ribbon:
                if (Item.Checked)
                {
                    if (Item.Rotation > 0)
                    {
                        Rotate(Item.Rotation);
                    }
                    return;
                }
                // The half turn is written back into Item.Rotation, not only applied to the
                // canvas, so each construction for the same item adds another 180.
                Item.Rotation = Item.Rotation + 180;
                Rotate(Item.Rotation);
                return;
            case CellErrorValue.Ribbon2:
                if (Item.Checked)
                {
                    // Same half-turn adjustment as Ribbon, but applied when Checked is set
                    // rather than when it is clear.
                    Item.Rotation = Item.Rotation + 180;
                    Rotate(Item.Rotation);
                    return;
                }
                if (Item.Rotation > 0)
                {
                    Rotate(Item.Rotation);
                }
                return;
            default:
                // Zero and negative angles leave the canvas untransformed.
                if (Item.Rotation <= 0)
                {
                    return;
                }
                // Embedded or linked items turn about their drawn center at the origin. Others use
                // CreateRotationMatrix, whose center comes from the node's apvh()/apvj() values
                // instead.
                if (Item.Embedded || Item.Linked)
                {
                    Rotate(item.Rotation);
                    return;
                }
                Matrix shapeRotation = CreateRotationMatrix(Item);
                Canvas.MultiplyTransform(shapeRotation);
                shapeRotation.Dispose();
                return;
        }
    }

    internal virtual GraphicsPath CreatePath(RectangleF bounds)
    {
        return new GraphicsPath();
    }

    internal virtual void DrawShape(
        Canvas graphics,
        float x, float y, float width, float height)
    {
        // Pen and smoothing are chosen from Item.apvf(), and the caller's smoothing mode is
        // restored after drawing.
        RectangleF bounds = new RectangleF(x, y, width, height);
        GraphicsPath path = this.CreatePath(bounds);
        Pen pen = CapRenderer.CreatePen(Item.apvf());
        SmoothingMode previousMode = graphics.SmoothingMode();
        // Only when apvf().afuv() exceeds 2 is antialiasing turned on. The second call leaves the
        // canvas in HighQuality mode.
        if (Item.apvf().afuv() > 2)
        {
            graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
            graphics.SetSmoothingMode(SmoothingMode.HighQuality);
        }
        graphics.DrawPath(pen, path);
        graphics.SetSmoothingMode(previousMode);
    }

    internal virtual void FillShape(
        Canvas graphics,
        float x, float y, float width, float height)
    {
        // Uses the same path and smoothing rule as DrawShape, so fill and outline match exactly.
        RectangleF bounds = new RectangleF(x, y, width, height);
        GraphicsPath path = this.CreatePath(bounds);
        Brush brush = CapRenderer.CreatePathBrush(Item.Fill, path);
        SmoothingMode previousMode = graphics.SmoothingMode();
        if (Item.apvf().afuv() > 2)
        {
            graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
            graphics.SetSmoothingMode(SmoothingMode.HighQuality);
        }
        graphics.FillPath(brush, path);
        graphics.SetSmoothingMode(previousMode);
    }

    internal GraphicsPath CreateCapsulePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        try
        {
            // Equal sides give a circle. Otherwise two half circles, with diameter equal to the
            // shorter side, cap the ends and are joined by straight edges. For 100 by 40, arcs sit
            // in 40 by 40 squares at x 0 and x 60.
            if (bounds.Width == bounds.Height)
            {
                path.AddEllipse(bounds);
            }
            else if (bounds.Width > bounds.Height)
            {
                float diameter = bounds.Height;
                SizeF arcSize = new SizeF(diameter, diameter);
                RectangleF arcBounds = new RectangleF(bounds.Location, arcSize);
                // The left arc sweeps from bottom through left to top. The right arc sweeps from
                // top through right to bottom, so the two form one continuous outline.
                path.AddArc(arcBounds, 90, 180);
                arcBounds.X = bounds.Right - diameter;
                path.AddArc(arcBounds, 270, 180);
            }
            else
            {
                float diameter = bounds.Width;
                SizeF arcSize = new SizeF(diameter, diameter);
                RectangleF arcBounds = new RectangleF(bounds.Location, arcSize);
                // The top arc runs from left over the top to right, and the bottom arc from right
                // under the bottom back to left.
                path.AddArc(arcBounds, 180, 180);
                arcBounds.Y = bounds.Bottom - diameter;
                path.AddArc(arcBounds, 0, 180);
            }
        }
        catch
        {
            // If adding arcs throws, the path falls back to an ellipse over the same bounds.
            path.AddEllipse(bounds);
        }
        finally
        {
            path.CloseFigure();
        }
        return path;
    }

    internal virtual void Render()
    {
        // Fill goes first so the outline is drawn over its edge, and the text follows last.
        if (!Item.Fill.IsNone())
        {
            this.FillShape(Canvas,
                OriginX,
                OriginY,
                Item.Bounds.Width,
                Item.Bounds.Height);
        }
        if (!Item.apvf().afuo())
        {
            this.DrawShape(Canvas,
                OriginX,
                OriginY,
                Item.Bounds.Width,
                Item.Bounds.Height);
        }
        this.RenderItem();
    }

    internal virtual void RenderItem()
    {
        Canvas.ResetTransform();
        // Text layout starts from Item.Bounds, not from OriginX and OriginY.
        RectangleF textBounds = Item.Bounds;
        if (!Item.apvf().afuo())
        {
            // Shrinks each side by half of apvf().afuv() so text stays inside the outline. With a
            // value of 4, bounds of 0,0,100,50 become 2,2,96,46.
            textBounds.Inflate(-(Item.apvf().afuv() / 2),
                -(Item.apvf().afuv() / 2));
        }
        float indent = GraphicsHelper.GetFontScale(Item.apvn());
        // ExplosionBack1 and 3 push the text right by the indent. Default and ExplosionBack2 cut
        // the width instead. Any other kind is left as is.
        switch (Item.StartKind)
        {
            case ShapeKind2.ExplosionBack1:
            case ShapeKind2.ExplosionBack3:
                textBounds.X += indent;
                break;
            case ShapeKind2.Default:
            case ShapeKind2.ExplosionBack2:
                textBounds.Width -= indent;
                break;
        }

        // The marker's left and top move the origin, while its right and bottom shrink the size.
        textBounds.X += (float)Item.Marker.GetLeft();
        textBounds.Y += (float)Item.Marker.GetTop();
        textBounds.Width -= (float)Item.Marker.GetRight();
        textBounds.Height -= (float)Item.Marker.GetBottom();

        // Too short a box is grown to the apvn() height about its center. With height 10 and
        // apvn() height 16, the shift is 3, so Y moves up 3 and the height becomes 16.
        if (textBounds.Height < Item.apvn().Height)
        {
            float shift = (Item.apvn().Height - textBounds.Height) / 2;
            textBounds = new RectangleF(textBounds.X,
                textBounds.Y - shift,
                textBounds.Width,
                Item.apvn().Height);
        }
        PaintFactory.auev(Canvas, Item,
            textBounds,
            Item.apvy(),
            Item.ResizeMode,
            Item.apvn(),
            Item.apvo(),
            Item.StartKind,
            Item.EndKind);
    }

    /// <summary>
    /// Turns the canvas about the center of the origin-placed bounds. With origin 10,20 and size
    /// 100 by 40, the center is 60,40.
    /// </summary>
    private void Rotate(int angle)
    {
        RectangleF bounds = new RectangleF(OriginX,
            OriginY,
            Item.Bounds.Width,
            Item.Bounds.Height);
        PointF center = new PointF(bounds.X + (bounds.Width / 2),
            bounds.Y + (bounds.Height / 2));
        Canvas.TranslateTransform(center.X,
            center.Y);
        Canvas.RotateTransform(angle);
        Canvas.TranslateTransform(-center.X,
            -center.Y);
    }

    private Matrix CreateRotationMatrix(ShapeNode node)
    {
        Matrix matrix = new Matrix();
        int angle;
        angle = node.Rotation;
        float centerX;
        float centerY;
        // Near 0 or 180 degrees the center uses apvh()/apve() for x and apvj()/apvg() for y. Near
        // 90 or 270 the two pairs swap axes.
        if (angle < 45 || (angle >= 135 && angle < 225) || angle >= 315)
        {
            centerX = node.apvh() + node.apve() / 2;
            centerY = node.apvj() + node.apvg() / 2;
        }
        else
        {
            centerX = node.apvj() + node.apvg() / 2;
            centerY = node.apvh() + node.apve() / 2;
        }

        matrix.RotateAt(angle, new PointF(centerX, centerY));
        // For quarter-turn ranges the extra shift is half the difference between apvg() and
        // apve(). With apve() of 100 and apvg() of 40 at 90 degrees, it is -30, 30.
        if ((angle >= 45 && angle < 135) || (angle >= 225 && angle < 315))
        {
            matrix.Translate((node.apvg() / 2) - (node.apve() / 2),
                (node.apve() / 2) - (node.apvg() / 2));
        }
        return matrix;
    }

    internal static Matrix CreateOrientationMatrix(ShapeNode node)
    {
        float centerX;
        float centerY;
        int angle;
        angle = node.Rotation;
        if ((angle >= 45 && angle < 135) || (angle >= 225 && angle < 315))
        {
            centerX = node.apvj() + node.apvg() / 2;
            centerY = node.apvh() + node.apve() / 2;
        }
        else
        {
            centerX = node.apvh() + node.apve() / 2;
            centerY = node.apvj() + node.apvg() / 2;
        }

        // A flag mirrors across the center line, since x becomes 2 times centerX minus x. With
        // centerX 50, x 30 maps to 70. Checked does the same vertically.
        Matrix matrix = new Matrix
        (
             node.Highlighted ? -1 : 1, 0,
             0, node.Checked ? -1 : 1,
             node.Highlighted ? centerX * 2 : 0,
             node.Checked ? centerY * 2 : 0
        );
        matrix.
            RotateAt
            (
                (node.Highlighted ^ node.Checked) ? -node.Rotation : node.Rotation,
                new PointF(centerX, centerY)
            );

        if ((angle >= 45 && angle < 135) || (angle >= 225 && angle < 315))
        {
            matrix.Translate((node.apvg() / 2) - (node.apve() / 2),
                (node.apve() / 2) - (node.apvg() / 2));
        }
        return matrix;
    }

    private Matrix CreateFlipMatrix(ShapeNode node)
    {
        // Mirrors across the outer bounds without rotating: with width 200, x 50 maps to 150.
        Matrix matrix = new Matrix(
            node.Highlighted ? -1 : 1, 0,
            0, node.Checked ? -1 : 1,
            node.Highlighted ? node.OuterBounds.Width : 0,
            node.Checked ? node.OuterBounds.Height : 0
        );

        return matrix;
    }

    #region IDisposable Members

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only records IsDisposed, which makes repeated calls no-ops. Derived classes can override it
    /// to release their own resources.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!IsDisposed)
        {
            IsDisposed = true;
        }
    }

    #endregion

    /// <summary>
    /// Passes true like the public Dispose, so overrides also receive true when run from the
    /// finalizer.
    /// </summary>
    ~ShapeRenderer2()
    {
        Dispose(true);
    }
}
