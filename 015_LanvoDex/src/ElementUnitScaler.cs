/*
 * Rescales every coordinate, size, line width, transform and brush geometry in a tree of content
 * elements by one factor, walking the tree as a visitor. ScaleElement stores the factor, empties
 * the table of visited objects and calls Accept on the root. Each Visit method then scales its own
 * fields and forwards to its children. The factor and the visited table are instance fields, so a
 * pass must finish before another starts on the same instance. The table makes an object reachable
 * from several parents be scaled only once per pass.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

class ElementUnitScaler : IElementVisitor
{
    /// <summary>
    /// Only gates font scaling in ReplaceUnit(CodeKey); all other values are scaled regardless, and
    /// fonts stay unchanged while this is false.
    /// </summary>
    private bool _isEnabled;
    public bool IsEnabled
    {
        get { return _isEnabled; }
        set { _isEnabled = value; }
    }
    /// <summary>
    /// Factor of the current pass, read by every scaling helper; set once per pass in ScaleElement.
    /// </summary>
    private float _unitReplaceFactor;
    private float _unitReplaceFactorG
    {
        get { return _unitReplaceFactor; }
        set { _unitReplaceFactor = value; }
    }


    public void ScaleElementUnits(ContentElement element,
        LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits oldUnit, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits newUnit)
    {
        // Equal units would give a factor of 1, so nothing is done.
        if (oldUnit == newUnit)
            return;

        // The factor is the ratio of the units' underlying numeric values, new over old; values 10
        // and 25 would give 2.5.
        this.ScaleElement(element, ((double)newUnit / (double)oldUnit));
    }

    public void ScaleElement(ContentElement element, double unitReplaceFactor)
    {
        // An exact factor of 1 returns before the table is cleared, so no state changes.
        if ((unitReplaceFactor == 1))
            return;

        // Clearing must precede Accept, or objects marked in an earlier pass would be skipped now.
        clear();
        // Narrowed to float because every geometry type scaled here uses float.
        this._unitReplaceFactorG = (float)unitReplaceFactor;
        element.Accept(this);
    }

    private void clear()
    {
        // Clear replaced list.
        this.ReplaceedTable.Clear();
    }

    #region Visitor methods

    public override void VisitGroup(ContentStream group)
    {
        // MyReplace both tests and marks the object, so a group reached twice is scaled only on
        // the first visit.
        if (MyReplace(group))
            return;

        group.Bounds = this.ScaleRectangle(group.Bounds);
        group.Transform = this.ReplaceUnit(group.Transform);

        if (group.Content != null)
        {
            group.Content.Accept(this);
        }
    }

    /// <summary>
    /// Content is visited before the shape's own bounds, font, location and size are scaled.
    /// </summary>
    public override void VisitShape(FloatingElement shape)
    {
        if (MyReplace(shape))
            return;

        if (shape.Content != null)
        {
            shape.Content.Accept(this);
        }

        shape.Bounds = this.ScaleRectangle(shape.Bounds);

        if (shape.Font != null)
        {
            this.ReplaceUnit(shape.Font);
        }

        shape.Location = this.ReplaceUnit(shape.Location);
        shape.Size = this.ReplaceUnit(shape.Size);
    }

    public override void VisitPathSegment(ShapePath path)
    {
        if (MyReplace(path))
            return;

        // Scalar members are reassigned from the returned value, while Owner and Outline are
        // updated in place.
        path.Children = this.ReplaceUnit(path.Children);

        if (path.Owner != null)
        {
            this.ReplaceUnit(path.Owner);
        }

        if (path.Outline != null)
        {
            this.ReplaceUnit(path.Outline);
        }

        // Parent is walked through Accept, so an already scaled parent is skipped by the visited
        // table.
        if (path.Parent != null)
        {
            path.Parent.Accept(this);
        }
    }

    public override void VisitPointList(PointList points)
    {
        if (MyReplace(points))
            return;

        // Each entry is cast to PointF, scaled and written back at the same index.
        for (int i = 0; (i <= (points.Points.Count - 1)); i++)
        {
            points.Points[i] = this.ReplaceUnit((PointF)points.Points[i]);
        }
    }

    public override void VisitTransform(CurveElement element)
    {
        if (MyReplace(element))
            return;

        // A fresh curve receives all four scaled points and then replaces element.Curve as a
        // whole.
        BezierCurve curve = default(BezierCurve);
        curve.EndPoint = this.ReplaceUnit(element.Curve.EndPoint);
        curve.SecondControlPoint = this.ReplaceUnit(element.Curve.SecondControlPoint);
        curve.StartPoint = this.ReplaceUnit(element.Curve.StartPoint);
        curve.FirstControlPoint = this.ReplaceUnit(element.Curve.FirstControlPoint);
        element.Curve = curve;
    }

    public override void VisitLine(BitmapElement bitmap)
    {
        if (MyReplace(bitmap))
            return;

        bitmap.Bounds = this.ScaleRectangle(bitmap.Bounds);
        bitmap.Location = this.ReplaceUnit(bitmap.Location);
        bitmap.Size = this.ReplaceUnit(bitmap.Size);
    }

    public override void VisitMarker(MarkerElement marker)
    {
        if (MyReplace(marker))
            return;

        marker.Position = this.ReplaceUnit(marker.Position);
    }

    public override void VisitBookmark(BookmarkElement bookmark)
    {
        if (MyReplace(bookmark))
            return;

        bookmark.Destination = this.ReplaceUnit(bookmark.Destination);
    }

    public override void VisitBorder(BorderElement border)
    {
        if (MyReplace(border))
            return;

        border.Location = this.ReplaceUnit(border.Location);
        border.Extent = this.ReplaceUnit(border.Extent);
    }

    public override void VisitLineWidth(TextElement text)
    {
        if (MyReplace(text))
            return;

        text.Location = this.ReplaceUnit(text.Location);
        // Line spacing is a length, so it is multiplied by the factor like coordinates.
        text.LineSpacing = text.LineSpacing * this._unitReplaceFactorG;
    }

    public override void VisitOffset(PsMultilineText text)
    {
        if (MyReplace(text))
            return;

        text.Location = this.ReplaceUnit(text.Location);
    }

    #endregion

    #region points

    public RectangleF ScaleRectangle(RectangleF val)
    {
        // Origin and size are all multiplied; (1,2,3,4) with factor 2 becomes (2,4,6,8).
        return new RectangleF(val.X * this._unitReplaceFactorG, val.Y * this._unitReplaceFactorG, val.Width * this._unitReplaceFactorG, val.Height * this._unitReplaceFactorG);
    }

    private PsHyperlink ReplaceUnit(PsHyperlink link)
    {
        if (link == null)
            return null;

        // A new link is returned with scaled bounds and the same target.
        return new PsHyperlink(this.ScaleRectangle(link.Bounds), link.Target);
    }

    private TransformMatrix2 ReplaceUnit(TransformMatrix2 matrix)
    {
        if (matrix == null)
            return null;

        // Cloned so the caller's matrix is left untouched.
        TransformMatrix2 scaled = matrix.Clone();
        // Appending S(f) and prepending S(1/f) yields S(1/f)·M·S(f): the linear part is unchanged
        // and only the translation is scaled. A translation of (5,0) with f=2 becomes (10,0), and
        // a pure rotation stays the same.
        scaled.Scale(this._unitReplaceFactorG, this._unitReplaceFactorG, MatrixOrder.Append);
        scaled.Scale((float)(1d / this._unitReplaceFactorG), (float)(1d / this._unitReplaceFactorG), MatrixOrder.Prepend);
        return scaled;
    }

    private void ReplaceUnit(CodeKey font)
    {
        // A font is marked as visited even when scaling is disabled.
        if (MyReplace(font))
            return;

        if (this._isEnabled)
        {
            font.Scale(this._unitReplaceFactorG);
        }
    }

    private void ReplaceUnit(BrushElement brush)
    {
        if (brush == null)
            return;

        // Brushes that aren't transformable carry no geometry here and are left as they are.
        if (!(brush is TransformableBrush))
            return;

        if (MyReplace(brush))
            return;

        TransformableBrush transformable = (TransformableBrush)brush;
        // Every transformable brush gets its matrix rescaled; only the two gradient kinds below
        // also have geometry.
        transformable.Brush = this.ReplaceUnit(transformable.Brush);

        switch (brush.BrushType)
        {
            case PsBrushType.LinearGradient:
            {
                LinearGradientBrush2 linear = (LinearGradientBrush2)brush;
                linear.Rectangle = this.ScaleRectangle(linear.Rectangle);
                return;
            }
            case PsBrushType.PathGradient:
            {
                PathGradientBrush2 pathGradient = (PathGradientBrush2)brush;
                pathGradient.CenterPoint = this.ReplaceUnit(pathGradient.CenterPoint);
                // The gradient path goes back through the visitor, so a path shared with a shape
                // is scaled once.
                pathGradient.Path.Accept(this);
                return;
            }
        }
    }

    private void ReplaceUnit(ElementStyle style)
    {
        if (MyReplace(style))
            return;

        // Stroke width is scaled so lines keep their visual thickness relative to the geometry.
        style.LineWidth = style.LineWidth * this._unitReplaceFactorG;
    }

    private PointF ReplaceUnit(PointF val)
    {
        return new PointF(val.X * this._unitReplaceFactorG, val.Y * this._unitReplaceFactorG);
    }

    private SizeF ReplaceUnit(SizeF val)
    {
        return new SizeF(val.Width * this._unitReplaceFactorG, val.Height * this._unitReplaceFactorG);
    }

    #endregion

    #region Constructor

    private bool MyReplace(object element)
    {
        // Hashtable matches keys by Equals and GetHashCode; the stored value is null, and only the
        // key's presence matters.
        if (ReplaceedTable.Contains(element))
        {
            return true;
        }
        else
        {
            ReplaceedTable.Add(element, null);
            return false;
        }
    }

    /// <summary>
    /// Holds every object processed in the current pass; cleared at the start of each ScaleElement
    /// call.
    /// </summary>
    private readonly Hashtable ReplaceedTable = new Hashtable();

    public ElementUnitScaler()
    {

    }

    #endregion
}
