using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PageScaler : Dispatcher
{
    public bool GetClipEnabled()
    {
        return this.clipEnabled;
    }
    public void SetClipEnabled(bool value)
    {
        this.clipEnabled = value;
    }
    private float GetScale()
    {
        return this.scale;
    }
    private void SetScale(float value)
    {
        this.scale = value;
    }
    public void ScaleBetweenUnits(PathElement2 element, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits fromUnits, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits toUnits)
    {
        if (fromUnits == toUnits)
        {
            return;
        }
        // The factor is the ratio of the two enum values taken as integers, so each unit's value
        // acts as its size relative to the others.
        this.ScaleElement(element, (double)((int)toUnits) / (double)((int)fromUnits));
    }
    public void ScaleElement(PathElement2 element, double factor)
    {
        // A factor of exactly 1 leaves the tree untouched and the visited set is not cleared.
        if (factor == 1)
        {
            return;
        }
        // The visited set is cleared on each call, so a scaled object that is reached again inside
        // one pass is skipped, but calling this twice on the same tree scales it twice.
        this.ClearVisited();
        this.SetScale((float)factor);
        element.Accept(this);
    }
    private void ClearVisited()
    {
        this.visited.Clear();
    }
    public override void Visit(ChartSeriesElement element)
    {
        if (this.MarkVisited(element))
        {
            return;
        }
        element.Data = this.ScaleTransform(element.Effect);
        element.Format = this.ScaleHyperlink(element.Format);
        if (element.Clip() != null)
        {
            element.Clip().Accept(this);
        }
    }
    public RectangleF ScaleRectangle(RectangleF rect)
    {
        return new RectangleF(rect.X * this.GetScale(), rect.Y * this.GetScale(), rect.Width * this.GetScale(), rect.Height * this.GetScale());
    }
    public override void Visit(TextElement5 element)
    {
        if (this.MarkVisited(element))
        {
            return;
        }
        if (element.Clip() != null)
        {
            element.Clip().Accept(this);
        }
        element.Transform(this.ScaleTransform(element.Effect()));
        if (element.Page() != null)
        {
            this.ScaleFontMetrics(element.Page());
        }
        element.Location(this.ScalePoint(element.Location()));
        element.Size(this.ScaleSize(element.Size()));
    }
    public override void Visit(PathGeometry2 element)
    {
        if (this.MarkVisited(element))
        {
            return;
        }
        element.Effect(this.ScaleTransform(element.Effect()));
        if (element.Matrix() != null)
        {
            this.ScalePen(element.Matrix());
        }
        if (element.Style() != null)
        {
            this.ScaleBrush(element.Style());
        }
        if (element.Clip() != null)
        {
            element.Clip().Accept(this);
        }
    }
    public override void Visit(PointListElement element)
    {
        if (this.MarkVisited(element))
        {
            return;
        }
        for (int i = 0; i < element.Points.Count; i++)
        {
            // Elements are read back as PointF, so the list is expected to hold only PointF
            // values.
            element.Points[i] = this.ScalePoint((PointF)element.Points[i]);
        }
    }
    public override void Visit(QuadrilateralShape element)
    {
        if (this.MarkVisited(element))
        {
            return;
        }
        CubicBezier3 curve = default(CubicBezier3);
        curve.Control1 = this.ScalePoint(element.Points.Control1);
        curve.Control2 = this.ScalePoint(element.Points.Control2);
        curve.End = this.ScalePoint(element.Points.End);
        curve.Start = this.ScalePoint(element.Points.Start);
        element.Points = curve;
    }
    public override void Visit(EmbeddedImage element)
    {
        if (this.MarkVisited(element))
        {
            return;
        }
        element.SetLink(this.ScaleHyperlink(element.GetLink()));
        element.SetLocation(this.ScalePoint(element.GetLocation()));
        element.SetSize(this.ScaleSize(element.GetSize()));
    }
    public override void Visit(LocatedText element)
    {
        if (this.MarkVisited(element))
        {
            return;
        }
        element.Location = this.ScalePoint(element.Location);
    }
    public override void Visit(TextMarker element)
    {
        if (this.MarkVisited(element))
        {
            return;
        }
        element.SetLocation(this.ScalePoint(element.GetLocation()));
    }
#if LANVODEX_015_UNNAMED_COPIES // Visit(TextElement2): the element-tree text shape on ShapeBase (015 TextElement2.cs) is not built; the built class of that name (015 TextElement2.3, a Word text frame) is another class with no Accept, so nothing dispatches here
    public override void Visit(TextElement2 element)
    {
        if (this.MarkVisited(element))
        {
            return;
        }
        element.ShapeBounds(this.ScaleRectangle(element.GetRectangle()));
        element.SetSize(this.ScaleSize(element.GetSize()));
    }
#endif
    public override void Visit(RectangleShape element)
    {
        if (this.MarkVisited(element))
        {
            return;
        }
        element.ShapeBounds(this.ScaleRectangle(element.GetRectangle()));
        // The corner radius scales with the rectangle so the rounding keeps its proportion.
        element.Radius = element.Radius * this.GetScale();
    }
#if LANVODEX_015_UNNAMED_COPIES // Visit(TextBlock): the element-tree text block on ShapeBase (015 TextBlock.cs) is not built; the built class of that name (062 TextBlock, a caption in a pixel rectangle) is another class with no Accept, so nothing dispatches here
    public override void Visit(TextBlock element)
    {
        if (this.MarkVisited(element))
        {
            return;
        }
        element.ShapeBounds(this.ScaleRectangle(element.GetRectangle()));
    }
#endif
    private PsHyperlink ScaleHyperlink(PsHyperlink link)
    {
        if (link != null)
        {
            // A new link is built with scaled bounds and the same destination, so the original
            // link object is not modified.
            return new PsHyperlink(this.ScaleRectangle(link.Bounds()), link.Destination());
        }
        return null;
    }
    private TransformMatrix ScaleTransform(TransformMatrix matrix)
    {
        if (matrix == null)
        {
            return null;
        }
        TransformMatrix result = matrix.Clone();
        result.Scale(this.GetScale(), this.GetScale(), MatrixOrder.Append);
        // The transform is wrapped between a scale by the factor and a scale by its inverse, so it
        // keeps its effect when applied to coordinates already in the new units and only its
        // translation part is multiplied by the factor.
        result.Scale((float)(1 / this.GetScale()), (float)(1 / this.GetScale()), MatrixOrder.Prepend);
        return result;
    }
    private void ScaleFontMetrics(ScaledFont metrics)
    {
        if (this.MarkVisited(metrics))
        {
            return;
        }
        // Font metrics are only scaled when clipping is enabled, but they are marked as visited
        // either way, so a shared metrics object is never scaled later in the same pass.
        if (this.clipEnabled)
        {
            metrics.Scale(this.GetScale());
        }
    }
    private void ScaleBrush(PsBrush brush)
    {
        if (brush == null)
        {
            return;
        }
        // Only wrapped brushes carry a transform or geometry; any other brush is left unchanged
        // and not recorded.
        if (!(brush is PsWrappedBrush))
        {
            return;
        }
        if (this.MarkVisited(brush))
        {
            return;
        }
        PsWrappedBrush wrapped = (PsWrappedBrush)brush;
        wrapped.SetTransform(this.ScaleTransform(wrapped.Transform()));
        LanvoDex.General.Paper.Drawing.PsBrushType psBrushType = brush.BrushType();
        switch (psBrushType)
        {
            case LanvoDex.General.Paper.Drawing.PsBrushType.LinearGradient:
                {
                    PsLinearGradientBrush linear = (PsLinearGradientBrush)brush;
                    linear.Bounds = this.ScaleRectangle(linear.Bounds);
                    return;
                }
            case LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient:
                {
                    PathGradientBrush2 pathGradient = (PathGradientBrush2)brush;
                    pathGradient.Focus(this.ScalePoint(pathGradient.Focus()));
                    // The gradient's target path is visited like any other element, so its points
                    // and nested parts are scaled and recorded as visited.
                    pathGradient.Target().Accept(this);
                    return;
                }
        }
    }
    private void ScalePen(PenSettings pen)
    {
        if (this.MarkVisited(pen))
        {
            return;
        }
        pen.Width = pen.Width * this.GetScale();
    }
    private PointF ScalePoint(PointF point)
    {
        return new PointF(point.X * this.GetScale(), point.Y * this.GetScale());
    }
    private SizeF ScaleSize(SizeF size)
    {
        return new SizeF(size.Width * this.GetScale(), size.Height * this.GetScale());
    }
    /// <summary>
    /// Returns true when the object was already seen in this pass; otherwise records it and returns
    /// false, so every element, pen, brush and font scales at most once even when shared.
    /// </summary>
    private bool MarkVisited(object item)
    {
        if (this.visited.Contains(item))
        {
            return true;
        }
        this.visited.Add(item, null);
        return false;
    }

    private readonly Hashtable visited = new Hashtable();
    private bool clipEnabled;
    private float scale;
    public PageScaler()
    {
    }
}
