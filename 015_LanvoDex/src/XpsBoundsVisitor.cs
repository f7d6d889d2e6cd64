using System;
using System.Drawing;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing;

internal partial class XpsBoundsVisitor : Dispatcher
{
    private int elementCount;

    private int groupCount;

    private float maxAbsY;

    private float maxAbsX;

    private bool insideGeometry;

    public float MaxAbsX()
    {
        return maxAbsX;
    }

    public float MaxAbsY()
    {
        return maxAbsY;
    }

    public int ElementCount()
    {
        return elementCount;
    }

    public int GroupCount()
    {
        return groupCount;
    }

    public void ProcessNode(PathElement2 node)
    {
        Reset();
        insideGeometry = false;
        node.Accept(this);
    }

    private void Reset()
    {
        maxAbsX = 0f;
        maxAbsY = 0f;
        elementCount = 0;
        groupCount = 0;
    }

    public override void Visit(ChartSeriesElement element)
    {
        elementCount++;
        if (TransformMatrix.ahbe(element.Effect, null))
        {
            Include(element.Effect);
        }
        if (element.Format != null)
        {
            Include(element.Format);
        }
        VisitGeometry(element.Clip());
    }

    private void Include(PsHyperlink link)
    {
        Include(link.Bounds());
    }

    private void UpdateMaxX(float value)
    {
        if (Math.Abs(value) > maxAbsX)
        {
            maxAbsX = Math.Abs(value);
        }
    }

    private void UpdateMaxY(float value)
    {
        if (Math.Abs(value) > maxAbsY)
        {
            maxAbsY = Math.Abs(value);
        }
    }

    private void Include(RectangleF rect)
    {
        UpdateMaxX(rect.Top);
        UpdateMaxX(rect.Left);
        UpdateMaxX(rect.Right);
        UpdateMaxX(rect.Bottom);
    }

    private void Include(TransformMatrix matrix)
    {
    }

    private void VisitGeometry(PathGeometry2 geometry)
    {
        if (geometry == null)
        {
            return;
        }
        if (TransformMatrix.ahbe(geometry.Effect(), null))
        {
            Include(geometry.Effect());
        }
        bool wasInsideGeometry = insideGeometry;
        insideGeometry = true;
        for (int i = 0; i < geometry.hvh(); i++)
        {
            PathElement2 child = geometry.hvg(i);
            child.Accept(this);
        }
        insideGeometry = wasInsideGeometry;
    }

    public override void Visit(TextElement5 element)
    {
        elementCount++;
        VisitGeometry(element.Clip());
        if (TransformMatrix.ahbe(element.Effect(), null))
        {
            Include(element.Effect());
        }
        if (element.Page() != null)
        {
            Include(element.Page());
        }
        UpdateMaxX(element.Location());
        Include(element.Size());
    }

    private void Include(ScaledFont page)
    {
    }

    public override void Visit(PathGeometry2 geometry)
    {
        if (!insideGeometry)
        {
            elementCount++;
            groupCount++;
        }
        if (TransformMatrix.ahbe(geometry.Effect(), null))
        {
            Include(geometry.Effect());
        }
        if (geometry.Matrix() != null)
        {
            Include(geometry.Matrix());
        }
        if (geometry.Style() != null)
        {
            Include(geometry.Style());
        }
        VisitGeometry(geometry.Clip());
    }

    private void Include(PsBrush brush)
    {
        if (brush == null)
        {
            return;
        }
        if (!(brush is PsWrappedBrush wrapped))
        {
            return;
        }
        Include(wrapped.Transform());
        switch (brush.BrushType())
        {
            case PsBrushType.LinearGradient:
                {
                    PsLinearGradientBrush linear = (PsLinearGradientBrush)brush;
                    Include(linear.Bounds);
                    break;
                }
            case PsBrushType.PathGradient:
                {
                    PathGradientBrush2 pathGradient = (PathGradientBrush2)brush;
                    UpdateMaxX(pathGradient.Focus());
                    pathGradient.Target().Accept(this);
                    break;
                }
        }
    }

    private void Include(PenSettings pen)
    {
        UpdateMaxX(pen.Width);
    }

    public override void Visit(PointListElement element)
    {
        if (!insideGeometry)
        {
            elementCount++;
        }
        foreach (PointF point in element.Points)
        {
            UpdateMaxX(point);
            if (insideGeometry)
            {
                UpdateMaxY(point);
            }
        }
    }

    private void UpdateMaxX(PointF point)
    {
        UpdateMaxX(point.X);
        UpdateMaxX(point.Y);
    }

    private void UpdateMaxY(PointF point)
    {
        UpdateMaxY(point.X);
        UpdateMaxY(point.Y);
    }

    public override void Visit(QuadrilateralShape shape)
    {
        if (!insideGeometry)
        {
            elementCount++;
        }
        CubicBezier3 spr5 = shape.Points;
        UpdateMaxX(spr5.Control1);
        CubicBezier3 spr6 = shape.Points;
        UpdateMaxX(spr6.Control2);
        CubicBezier3 spr7 = shape.Points;
        UpdateMaxX(spr7.End);
        CubicBezier3 spr8 = shape.Points;
        UpdateMaxX(spr8.Start);
        if (insideGeometry)
        {
            CubicBezier3 spr = shape.Points;
            UpdateMaxY(spr.Control1);
            CubicBezier3 spr2 = shape.Points;
            UpdateMaxY(spr2.Control2);
            CubicBezier3 spr3 = shape.Points;
            UpdateMaxY(spr3.Start);
            CubicBezier3 spr4 = shape.Points;
            UpdateMaxY(spr4.End);
        }
    }

    public override void Visit(EmbeddedImage image)
    {
        elementCount++;
        if (image.GetLink() != null)
        {
            Include(image.GetLink());
        }
        UpdateMaxX(image.GetLocation());
        Include(image.GetSize());
    }

    private void Include(SizeF size)
    {
        UpdateMaxX(size.Width);
        UpdateMaxX(size.Height);
    }

    public override void Visit(LocatedText text)
    {
        elementCount++;
        UpdateMaxX(text.Location);
    }

    public override void Visit(TextMarker marker)
    {
        elementCount++;
        UpdateMaxX(marker.GetLocation());
    }

#if LANVODEX_015_UNNAMED_COPIES // Visit(TextElement2): the element-tree text shape on ShapeBase (015 TextElement2.cs) is not built; the built class of that name (015 TextElement2.3, a Word text frame) is another class with no Accept, so nothing dispatches here
    public override void Visit(TextElement2 element)
    {
        elementCount++;
        UpdateMaxX(element.kkd());
        Include(element.GetSize());
    }
#endif

    public override void Visit(RectangleShape shape)
    {
        elementCount++;
        UpdateMaxX(shape.kkd());
        UpdateMaxX(shape.Radius);
    }

#if LANVODEX_015_UNNAMED_COPIES // Visit(TextBlock): the element-tree text block on ShapeBase (015 TextBlock.cs) is not built; the built class of that name (062 TextBlock, a caption in a pixel rectangle) is another class with no Accept, so nothing dispatches here
    public override void Visit(TextBlock block)
    {
        elementCount++;
        UpdateMaxX(block.kkd());
    }
#endif

    public override bool Visit(ValueHolder holder)
    {
        elementCount++;
        return true;
    }

    public override void Visit(SizedShape shape)
    {
        elementCount++;
    }

    public override void Visit(PathBuilder4 builder)
    {
        if (!insideGeometry)
        {
            elementCount++;
        }
    }
}
