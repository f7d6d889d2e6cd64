/*
 * Walks an element tree and records two things: the largest absolute coordinate magnitudes and how
 * many operations and shapes it contains. MeasureNode zeroes all counters and clears the clip flag
 * before each walk, so the properties describe only the latest call. Items inside a clip path are
 * visited with insideClip set. For path shapes, figures, polylines and Bezier curves, this stops
 * them from counting as operations or shapes. For polyline and Bezier points, it also sends their
 * coordinates into maxAbsHorizontal.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing;

#region ExtentCalculator

internal class ExtentCalculator : ElementVisitor
{
    #region Fields

    /// <summary>
    /// Most Enter handlers add one here. PathShape, PathFigure2, Polyline and BezierCurveElement
    /// skip it while insideClip is set.
    /// </summary>
    int operationCount;
    /// <summary>
    /// Only Enter(PathShape) raises this, and only outside a clip.
    /// </summary>
    int shapeCount;
    /// <summary>
    /// Only ExtendHorizontal raises this. It is called only for polyline and Bezier points met
    /// while insideClip is set.
    /// </summary>
    float maxAbsHorizontal;
    /// <summary>
    /// Every ExtendVertical call raises this. That includes X coordinates, rectangle edges, sizes
    /// and pen widths, not just vertical values.
    /// </summary>
    float maxAbsVertical;
    /// <summary>
    /// MeasureClip saves this flag and restores it afterwards, so nested clips return to the
    /// enclosing state.
    /// </summary>
    bool insideClip;

    #endregion

    #region Properties

    public float MaxAbsVertical
    {
        get { return maxAbsVertical; }
    }

    public float MaxAbsHorizontal
    {
        get { return maxAbsHorizontal; }
    }

    public int OperationCount
    {
        get { return operationCount; }
    }

    public int ShapeCount
    {
        get { return shapeCount; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Calling this twice on the same tree gives the same results, because the extents and counters
    /// start from zero each time.
    /// </summary>
    public void MeasureNode(ElementNode node)
    {
        ResetExtents();
        insideClip = false;
        node.Accept(this);
    }

    void ResetExtents()
    {
        maxAbsVertical = 0;
        maxAbsHorizontal = 0;
        operationCount = 0;
        shapeCount = 0;
    }

    /// <summary>
    /// Counts one operation, measures the parent and settings states when present, and then walks
    /// the clip returned by GetHandle.
    /// </summary>
    public override void Enter(DocumentNode node)
    {
        operationCount += 1;
        if (node.GetParent() != null)
            Measure(node.GetParent());
        if (node.GetSettings() != null)
            Measure(node.GetSettings());
        MeasureClip(node.GetHandle());
    }

    private void Measure(GraphicsState state)
    {
        Measure(state.Transform);
    }

    /// <summary>
    /// Keeps the maximum absolute value seen. For example, the values 3, -7 and 5 leave 7.
    /// </summary>
    private void ExtendVertical(float value)
    {
        if (System.Math.Abs(value) > maxAbsVertical)
            maxAbsVertical = System.Math.Abs(value);
    }

    private void ExtendHorizontal(float value)
    {
        if (System.Math.Abs(value) > maxAbsHorizontal)
            maxAbsHorizontal = System.Math.Abs(value);
    }

    /// <summary>
    /// All four edges feed the same extent. A rectangle at (-10, 2) with size 4 by 5 gives Top 2,
    /// Left -10, Right -6 and Bottom 7, so the extent becomes at least 10.
    /// </summary>
    private void Measure(System.Drawing.RectangleF bounds)
    {
        ExtendVertical(bounds.Top);
        ExtendVertical(bounds.Left);
        ExtendVertical(bounds.Right);
        ExtendVertical(bounds.Bottom);
    }

    private void Measure(TransformMatrix matrix)
    {
        return;
    }

    /// <summary>
    /// A null clip adds nothing. Otherwise the clip's owner is measured and each item is visited
    /// with insideClip set. The cast requires the clip to be a ContentGroup at runtime, or it
    /// throws InvalidCastException.
    /// </summary>
    private void MeasureClip(PathShape clip)
    {
        if (clip == null)
            return;
        if (clip.Owner != null)
            Measure(clip.Owner);
        bool wasInsideClip = insideClip;
        insideClip = true;
        for (int i = 0; i < clip.GetCount(); i++)
            ((ContentGroup)clip).GetItem(i).Accept(this);
        insideClip = wasInsideClip;
    }

    /// <summary>
    /// Counts one operation and measures the clip, the transform, the brush, both coordinates of
    /// the location and the size.
    /// </summary>
    public override void Enter(TextElement2 text)
    {
        operationCount += 1;
        MeasureClip(text.Clip);
        if (text.Transform != null)
            Measure(text.Transform);
        if (text.Brush != null)
            Measure(text.Brush);
        ExtendVertical(text.Location); Measure(text.Size);
    }

    private void Measure(ScaledFont font)
    {
        return;
    }

    /// <summary>
    /// The pen-like owner, options and style are measured even inside a clip. Previous is walked as
    /// this path's clip.
    /// </summary>
    public override void Enter(PathShape path)
    {
        if (!insideClip)
        {
            operationCount += 1; shapeCount += 1;
        }
        if (path.Owner != null)
            Measure(path.Owner);
        if (path.Options != null)
            Measure(path.Options);
        if (path.Style != null)
            Measure(path.Style);
        MeasureClip(path.Previous);
    }

    /// <summary>
    /// Only PsWrappedBrush contributes. Linear gradients add their bounds. Path gradients add their
    /// center and visit their Path with this calculator, so its items are counted too. Other brush
    /// types add nothing beyond the transform.
    /// </summary>
    private void Measure(PsBrush brush)
    {
        if (brush == null)
            return;
        if (brush is PsWrappedBrush)
        {
            Measure(((PsWrappedBrush)brush).GetTransform());
            switch (brush.GetBrushType())
            {
                case PsBrushType.LinearGradient:
                    Measure(((GradientBrush)brush).Bounds);
                    break;
                case PsBrushType.PathGradient:
                    PathGradientBrush2 pathGradient = (PathGradientBrush2)brush;
                    ExtendVertical(pathGradient.Center);
                    pathGradient.Path.Accept(this);
                    break;
            }
        }
    }

    /// <summary>
    /// The pen width counts as a coordinate, so a wide pen can raise the extent even when its path
    /// coordinates are small.
    /// </summary>
    private void Measure(PenSettings pen)
    {
        ExtendVertical(pen.Width);
    }

    /// <summary>
    /// Outside a clip, the points (3, -8) and (5, 2) count one operation and set maxAbsVertical to
    /// 8. Inside a clip, no operation is counted and both extents reach 8.
    /// </summary>
    public override void Enter(Polyline polyline)
    {
        if (!insideClip)
            operationCount += 1;
        foreach (System.Drawing.PointF point in polyline.Points)
        {
            ExtendVertical(point);
            if (insideClip)
                ExtendHorizontal(point);
        }
    }

    private void ExtendVertical(System.Drawing.PointF point)
    {
        ExtendVertical(point.X);
        ExtendVertical(point.Y);
    }

    private void ExtendHorizontal(System.Drawing.PointF point)
    {
        ExtendHorizontal(point.X);
        ExtendHorizontal(point.Y);
    }

    public override void Enter(BezierCurveElement curve)
    {
        if (!insideClip)
        {
            operationCount += 1;
        }
        ExtendVertical(curve.Quad.FirstControl);
        ExtendVertical(curve.Quad.SecondControl);
        ExtendVertical(curve.Quad.EndPoint);
        ExtendVertical(curve.Quad.StartPoint);

        if (insideClip)
        {
            ExtendHorizontal(curve.Quad.FirstControl);
            ExtendHorizontal(curve.Quad.SecondControl);
            ExtendHorizontal(curve.Quad.StartPoint);
            ExtendHorizontal(curve.Quad.EndPoint);
        }
    }

    public override void Enter(ImageElement image)
    {
        operationCount += 1;

        if (image.Context != null)
            Measure(image.Context);
        ExtendVertical(image.Location);
        Measure(image.Size);
    }

    private void Measure(SizeF size)
    {
        ExtendVertical(size.Width);
        ExtendVertical(size.Height);
    }

    public override void Enter(PositionedText text)
    {
        operationCount += 1;
        ExtendVertical(text.Location);
    }

    public override void Enter(MarkerElement marker)
    {
        operationCount += 1;
        ExtendVertical(marker.Location);
    }

    public override void Enter(TextBoxElement textBox)
    {
        operationCount += 1;
        ExtendVertical(textBox.Location);
        Measure(textBox.Size);
    }

    public override void Enter(DataRecord record)
    {
        operationCount += 1;
        ExtendVertical(record.Location);
        ExtendVertical(record.EndLocation);
    }

    public override void Enter(TextBlock2 block)
    {
        operationCount += 1;
        ExtendVertical(block.Location);
    }

    /// <summary>
    /// Counts each optional element and always allows its contents to be entered.
    /// </summary>
    public override bool CanEnter(OptionalElement element)
    {
        operationCount += 1;
        return true;
    }

    public override void Enter(PageElement page)
    {
        operationCount += 1;
    }

    public override void Enter(PathFigure2 figure)
    {
        if (!insideClip)
        {
            operationCount += 1;
        }
    }

    #endregion
}

#endregion
