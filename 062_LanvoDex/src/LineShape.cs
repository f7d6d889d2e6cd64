// The page tree's path shape (a container of PdfPath2, PointPath and BezierSegment children drawn with a pen and a fill brush), written from its callers: 024 SvgExporter.2, PdfPageRenderer, FillEffect, ReferenceRewriter, officeToPdf, ChartLayouter, PaperImageRenderer, BoundsMeasurer and ExportState.
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LineShape : ContainerNode2, IPageSource
{
    private PenSettings pen;

    private PsBrush brush;

    private FillMode fillMode = System.Drawing.Drawing2D.FillMode.Alternate;

    private LineShape clipShape;

    private TransformMatrix transform;

    public LineShape()
    {
    }

    public LineShape(PenSettings pen)
    {
        this.pen = pen;
    }

    // 024 PdfPageRenderer copies a shape with its fill rule (new LineShape(line.FillMode())), then its pen, brush, clip and transform.
    public LineShape(FillMode fillMode)
    {
        this.fillMode = fillMode;
    }

    public PenSettings Pen()
    {
        return pen;
    }

    // The pen and fill brush under the names most 024 users of the page tree's shape read them (BoundsMeasurer, FilteredStreamWriter, ChartFormatHelper, Layer2, LineSegment.2: izq() the pen, its width and brush; izs() the fill brush, its type).
    public PenSettings izq()
    {
        return pen;
    }

    public PsBrush izs()
    {
        return brush;
    }

    public PsBrush Brush()
    {
        return brush;
    }

    public FillMode FillMode()
    {
        return fillMode;
    }

    public void SetFillMode(FillMode value)
    {
        fillMode = value;
    }

    public LineShape ClipShape()
    {
        return clipShape;
    }

    public void SetClipShape(LineShape value)
    {
        clipShape = value;
    }

    public TransformMatrix Page()
    {
        return transform;
    }

    public void SetTransform(TransformMatrix value)
    {
        transform = value;
    }

    // FillEffect names the pen the stroke and the brush the fill.
    public PenSettings GetStroke()
    {
        return pen;
    }

    public void SetStroke(PenSettings value)
    {
        pen = value;
    }

    public PsBrush GetFill()
    {
        return brush;
    }

    public void SetFill(PsBrush value)
    {
        brush = value;
    }

    // 024 PdfPageRenderer's ContentRenderer copies a shape through these names.
    public void SetPen(PenSettings value)
    {
        pen = value;
    }

    public void SetBrush(PsBrush value)
    {
        brush = value;
    }

    public LineShape Clip()
    {
        return clipShape;
    }

    // IPageSource's clip path (BoundsMeasurer.PushClip).
    public LineShape Line()
    {
        return clipShape;
    }

    public void SetClip(LineShape value)
    {
        clipShape = value;
    }

    public TransformMatrix Transform()
    {
        return transform;
    }

    // officeToPdf and ReferenceRewriter set the pen and the brush through one name, by argument type.
    public void izr(PenSettings value)
    {
        pen = value;
    }

    public void izr(PsBrush value)
    {
        brush = value;
    }

    // A shape of one closed rectangle path (a group's clip in ChartLayouter and PageRenderer4, a frame in officeToPdf).
    public static LineShape FromRectangle(RectangleF rectangle)
    {
        LineShape shape = new LineShape();
        shape.Add3(PdfPath2.CreateRectangle(rectangle));
        return shape;
    }

    public static LineShape __n1253e9373e781b7500266caa(RectangleF rectangle)
    {
        return FromRectangle(rectangle);
    }

    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
        base.Accept(visitor);
        visitor.Leave(this);
    }

    public override TreeNode Clone()
    {
        LineShape copy = (LineShape)base.Clone();
        if (transform != null)
        {
            copy.transform = transform.Clone();
        }
        if (clipShape != null)
        {
            copy.clipShape = (LineShape)clipShape.Clone();
        }
        return copy;
    }
}
