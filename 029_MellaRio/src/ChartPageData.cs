// Written from its callers (CellRecordWriter4, ImageRenderer, TableRenderer, EmfGraphicsBase, PathConverter, OutlineBuilder, CellImageRenderer, ...):
// the page drawing model of the sheet image renderers: drawn items, groups with a transform, a clip path and bounds, path shapes with pen and brush.
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

// An item drawn on a page; it knows the container it was added to.
internal abstract class ChartPageData
{
	private PaintTarget parent;

	public PaintTarget GetParent()
	{
		return parent;
	}

	public void SetParent(PaintTarget value)
	{
		parent = value;
	}

	public virtual ChartPageData Clone()
	{
		ChartPageData copy = (ChartPageData)MemberwiseClone();
		copy.parent = null;
		return copy;
	}
}

// An item holding other items, drawn in the order they were added.
internal class PaintTarget : ChartPageData
{
	private ArrayList items = new ArrayList();

	public void Add(ChartPageData item)
	{
		item.SetParent(this);
		items.Add(item);
	}

	public void Insert(int index, ChartPageData item)
	{
		item.SetParent(this);
		items.Insert(index, item);
	}

	public ArrayList GetItems()
	{
		return items;
	}

	public override ChartPageData Clone()
	{
		PaintTarget copy = (PaintTarget)base.Clone();
		copy.items = new ArrayList(items.Count);
		foreach (ChartPageData item in items)
		{
			copy.Add(item.Clone());
		}
		return copy;
	}
}

// A group of items under one transform, clipped to a path; its bounds (a page region, none while printing) tell which part
// of a page it falls in.
internal class ShapeGroup : PaintTarget
{
	private TransformMatrix transform;
	private ClipPath clip;
	private ClipRegion bounds;

	public TransformMatrix GetTransform()
	{
		return transform;
	}

	public void SetTransform(TransformMatrix value)
	{
		transform = value;
	}

	public ClipPath GetClip()
	{
		return clip;
	}

	public void SetClip(ClipPath value)
	{
		clip = value;
	}

	public ClipRegion GetBounds()
	{
		return bounds;
	}

	// the group's bounds
	public void SetClip(ClipRegion value)
	{
		bounds = value;
	}

	public override ChartPageData Clone()
	{
		ShapeGroup copy = (ShapeGroup)base.Clone();
		if (transform != null)
		{
			copy.transform = transform.Clone();
		}
		return copy;
	}
}

// A rectangular page region.
internal class ClipRegion
{
	private RectangleF rectangle;

	public ClipRegion(RectangleF rectangle)
	{
		this.rectangle = rectangle;
	}

	public ClipRegion(float x, float y, float width, float height)
		: this(new RectangleF(x, y, width, height))
	{
	}

	public RectangleF GetRectangle()
	{
		return rectangle;
	}

	public bool IntersectsWith(ClipRegion other)
	{
		return other != null && rectangle.IntersectsWith(other.rectangle);
	}
}

// An affine transform (m11, m12, m21, m22, dx, dy) with the GDI+ matrix operations (prepended unless an order is given).
internal class TransformMatrix
{
	private readonly Matrix matrix;

	public TransformMatrix()
	{
		matrix = new Matrix();
	}

	public TransformMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		matrix = new Matrix(m11, m12, m21, m22, dx, dy);
	}

	public float[] GetElements()
	{
		return matrix.Elements;
	}

	public void Translate(float dx, float dy)
	{
		matrix.Translate(dx, dy);
	}

	public void Translate(float dx, float dy, MatrixOrder order)
	{
		matrix.Translate(dx, dy, order);
	}

	public void Scale(float sx, float sy)
	{
		matrix.Scale(sx, sy);
	}

	public void RotateAt(float angle, PointF point)
	{
		matrix.RotateAt(angle, point);
	}

	public TransformMatrix Clone()
	{
		float[] e = matrix.Elements;
		return new TransformMatrix(e[0], e[1], e[2], e[3], e[4], e[5]);
	}

	public static bool AreEqual(TransformMatrix first, TransformMatrix second)
	{
		if (first == null || second == null)
		{
			return first == second;
		}
		return first.matrix.Equals(second.matrix);
	}
}

// A path shape: its items are figures (PathSegmentGroup), stroked with a pen and filled with a brush under its own transform.
internal class ClipPath : PaintTarget
{
	private TransformMatrix transform;
	private DashedPen pen;
	private BrushBase brush;
	private FillMode fillMode;

	public TransformMatrix GetTransform()
	{
		return transform;
	}

	public void SetTransform(TransformMatrix value)
	{
		transform = value;
	}

	public DashedPen GetPen()
	{
		return pen;
	}

	public void SetPen(DashedPen value)
	{
		pen = value;
	}

	public BrushBase GetBrush()
	{
		return brush;
	}

	public void SetBrush(BrushBase value)
	{
		brush = value;
	}

	public FillMode GetFillMode()
	{
		return fillMode;
	}

	public void SetFillMode(FillMode value)
	{
		fillMode = value;
	}

	// One figure of straight lines through the points.
	private static ClipPath CreateFigure(bool filled, params PointF[] points)
	{
		float[] coords = new float[points.Length * 2];
		for (int i = 0; i < points.Length; i++)
		{
			coords[i * 2] = points[i].X;
			coords[i * 2 + 1] = points[i].Y;
		}
		PathSegmentGroup figure = new PathSegmentGroup();
		figure.SetStartPoint(points[0]);
		figure.SetFilled(filled);
		figure.Add(new LineSegment(coords));
		ClipPath path = new ClipPath();
		path.Add(figure);
		return path;
	}

	public static ClipPath CreateLine(PointF start, PointF end)
	{
		return CreateFigure(false, start, end);
	}

	public static ClipPath CreatePolygon(params PointF[] points)
	{
		return CreateFigure(true, points);
	}

	public static ClipPath CreateRectangle(RectangleF rect)
	{
		return CreateRectangle(rect, true);
	}

	public static ClipPath CreateRectangle(RectangleF rect, bool filled)
	{
		return CreateFigure(filled, rect.Location, new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom));
	}

	public static ClipPath CreateClip(RectangleF rect)
	{
		return CreateRectangle(rect, true);
	}

	// Four Bezier quarters; 0.5523 is the control distance of a quarter circle as a fraction of its radius.
	public static ClipPath CreateEllipse(RectangleF rect)
	{
		float rx = rect.Width / 2f;
		float ry = rect.Height / 2f;
		float cx = rect.X + rx;
		float cy = rect.Y + ry;
		float kx = rx * 0.5523f;
		float ky = ry * 0.5523f;
		PointF right = new PointF(cx + rx, cy);
		PointF bottom = new PointF(cx, cy + ry);
		PointF left = new PointF(cx - rx, cy);
		PointF top = new PointF(cx, cy - ry);
		CurveGroup curves = new CurveGroup();
		curves.Add(new BezierCurve(right, new PointF(cx + rx, cy + ky), new PointF(cx + kx, cy + ry), bottom));
		curves.Add(new BezierCurve(bottom, new PointF(cx - kx, cy + ry), new PointF(cx - rx, cy + ky), left));
		curves.Add(new BezierCurve(left, new PointF(cx - rx, cy - ky), new PointF(cx - kx, cy - ry), top));
		curves.Add(new BezierCurve(top, new PointF(cx + kx, cy - ry), new PointF(cx + rx, cy - ky), right));
		PathSegmentGroup figure = new PathSegmentGroup();
		figure.SetStartPoint(right);
		figure.SetFilled(true);
		figure.Add(curves);
		ClipPath path = new ClipPath();
		path.Add(figure);
		return path;
	}
}

// A figure of a path: a start point and its segments; filled figures are closed.
internal class PathSegmentGroup : PaintTarget
{
	private PointF startPoint;
	private bool filled;

	public PointF GetStartPoint()
	{
		return startPoint;
	}

	public void SetStartPoint(PointF value)
	{
		startPoint = value;
	}

	public bool IsFilled()
	{
		return filled;
	}

	public void SetFilled(bool value)
	{
		filled = value;
	}
}

// Straight lines through points given as x, y pairs.
internal class LineSegment : ChartPageData
{
	private float[] points;

	public LineSegment(float[] points)
	{
		this.points = points;
	}

	public float[] GetPoints()
	{
		return points;
	}
}

// A cubic Bezier curve: start, two control points, end.
internal struct BezierCurve
{
	private PointF start;
	private PointF control1;
	private PointF control2;
	private PointF end;

	public BezierCurve(PointF start, PointF control1, PointF control2, PointF end)
	{
		this.start = start;
		this.control1 = control1;
		this.control2 = control2;
		this.end = end;
	}

	public PointF GetStart()
	{
		return start;
	}

	public void SetStart(PointF value)
	{
		start = value;
	}

	public PointF GetControl1()
	{
		return control1;
	}

	public void SetControl1(PointF value)
	{
		control1 = value;
	}

	public PointF GetControl2()
	{
		return control2;
	}

	public void SetControl2(PointF value)
	{
		control2 = value;
	}

	public PointF GetEnd()
	{
		return end;
	}

	public void SetEnd(PointF value)
	{
		end = value;
	}
}

// Bezier curves drawn one after the other.
internal class CurveGroup : ChartPageData
{
	private ArrayList curves = new ArrayList();

	public void Add(BezierCurve curve)
	{
		curves.Add(curve);
	}

	public ArrayList GetCurves()
	{
		return curves;
	}

	public override ChartPageData Clone()
	{
		CurveGroup copy = (CurveGroup)base.Clone();
		copy.curves = new ArrayList(curves);
		return copy;
	}
}

// The page model keeps GDI+ colours.
internal static class ColorConverter
{
	public static Color FromColor(Color color)
	{
		return color;
	}
}

// What a path is filled with (a colour, gradient, hatch, or a pen drawing its lines).
internal abstract class BrushBase
{
}

// A solid colour.
internal class ColorBrush : BrushBase
{
	internal Color Color;

	public ColorBrush(Color color)
	{
		Color = color;
	}
}

// A pen: colour or brush, width, dashes, caps and joins (the settings of a System.Drawing.Pen).
internal class DashedPen : BrushBase
{
	internal Color Color;
	internal BrushBase Brush;
	// the GDI+ brush of a pen that is not a solid colour
	internal System.Drawing.Brush SourceBrush;
	internal float Width;
	internal DashStyle DashStyle;
	internal float[] DashPattern;
	internal float DashOffset;
	internal LineCap StartCap;
	internal LineCap EndCap;
	internal DashCap DashCap;
	internal LineJoin LineJoin;
	internal float MiterLimit = 10f;
	internal PenType PenType;

	public DashedPen(Color color)
		: this(color, 1f)
	{
	}

	public DashedPen(Color color, float width)
	{
		Color = color;
		Width = width;
	}

	public DashedPen(System.Drawing.Brush brush, float width)
	{
		SourceBrush = brush;
		Width = width;
	}

	public void SetBrush(BrushBase value)
	{
		Brush = value;
	}

	public void SetWidth(float value)
	{
		Width = value;
	}

	public void SetDashStyle(DashStyle value)
	{
		DashStyle = value;
	}

	public void SetDashPattern(float[] value)
	{
		DashPattern = value;
	}

	public void SetDashOffset(float value)
	{
		DashOffset = value;
	}

	public void SetStartCap(LineCap value)
	{
		StartCap = value;
	}

	public void SetEndCap(LineCap value)
	{
		EndCap = value;
	}

	public void SetDashCap(DashCap value)
	{
		DashCap = value;
	}

	public void SetLineCap(LineCap startCap, LineCap endCap, DashCap dashCap)
	{
		StartCap = startCap;
		EndCap = endCap;
		DashCap = dashCap;
	}

	public void SetLineJoin(LineJoin value)
	{
		LineJoin = value;
	}

	public void SetMiterLimit(float value)
	{
		MiterLimit = value;
	}
}

// Paints the page drawing model onto a GDI+ surface (EmfPageConverter, ImageExportCanvas, the sheet image and metafile exporters):
// groups under their transform and clip, path shapes filled with their brush and stroked with their pen, pictures into their
// rectangle, text items in their font at their baseline. Items of other kinds are not drawn. As a canvas it paints the pages rendered while it holds a surface.
internal partial class ChartPainter2 : ChartCanvas
{
	private Graphics surface;
	// the canvas whose bounds the pictures of a page are shown in: the painter itself
	internal ChartCanvas Options;
	internal bool IsMetafileOutput;

	public ChartPainter2()
	{
		Options = this;
	}

	// Renders a page (a sheet page builds itself first) or an item onto the surface.
	public void Render(ChartPageData page, Graphics graphics)
	{
		surface = graphics;
		ApplyQuality(graphics);
		CanvasTarget target = page as CanvasTarget;
		if (target != null)
		{
			target.Render(this);
		}
		else
		{
			Paint(page, graphics);
		}
	}

	protected internal override void PaintPage(CanvasTarget page)
	{
		PaintItems(page, surface);
	}

	public override void Complete()
	{
		surface = null;
	}

	// text is stretched to its laid-out width by a horizontal scale
	public override bool UsesRatioSpacing()
	{
		return true;
	}

	private void PaintItems(PaintTarget page, Graphics graphics)
	{
		foreach (ChartPageData item in page.GetItems())
		{
			Paint(item, graphics);
		}
	}

	private void Paint(ChartPageData item, Graphics graphics)
	{
		ShapeGroup group = item as ShapeGroup;
		if (group != null)
		{
			GraphicsState state = graphics.Save();
			if (group.GetTransform() != null)
			{
				using (Matrix matrix = ToMatrix(group.GetTransform()))
				{
					graphics.MultiplyTransform(matrix);
				}
			}
			if (group.GetClip() != null)
			{
				using (GraphicsPath clip = ToGraphicsPath(group.GetClip()))
				{
					graphics.SetClip(clip, CombineMode.Intersect);
				}
			}
			PaintItems(group, graphics);
			graphics.Restore(state);
			return;
		}
		ClipPath shape = item as ClipPath;
		if (shape != null)
		{
			PaintPath(shape, graphics);
			return;
		}
		ImageContent picture = item as ImageContent;
		if (picture != null)
		{
			PaintImage(picture, graphics);
			return;
		}
		TextElement2 text = item as TextElement2;
		if (text != null)
		{
			PaintText(text, graphics);
			return;
		}
		PaintTarget container = item as PaintTarget;
		if (container != null)
		{
			PaintItems(container, graphics);
		}
	}

	private void PaintPath(ClipPath shape, Graphics graphics)
	{
		using (GraphicsPath path = ToGraphicsPath(shape))
		{
			BrushBase fill = shape.GetBrush();
			if (fill is DashedPen)
			{
				using (Pen pen = ToPen((DashedPen)fill))
				{
					graphics.DrawPath(pen, path);
				}
			}
			else if (fill is ColorBrush)
			{
				using (SolidBrush brush = new SolidBrush(((ColorBrush)fill).Color))
				{
					graphics.FillPath(brush, path);
				}
			}
			if (shape.GetPen() != null)
			{
				using (Pen pen = ToPen(shape.GetPen()))
				{
					graphics.DrawPath(pen, path);
				}
			}
		}
	}

	private static void PaintImage(ImageContent picture, Graphics graphics)
	{
		InterpolationMode mode = graphics.InterpolationMode;
		if (picture.IsInterpolate())
		{
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
		}
		graphics.DrawImage(picture.GetSource().GetImage(), new RectangleF(picture.GetLocation(), picture.GetSize()));
		graphics.InterpolationMode = mode;
	}

	// The text from its baseline point, under its own transform; superscripts are raised by a third of their font size,
	// subscripts lowered by a sixth; a spacing (set as a ratio for this canvas) scales the text horizontally.
	private static void PaintText(TextElement2 text, Graphics graphics)
	{
		FontDescriptor font = text.GetFont();
		if (font == null || string.IsNullOrEmpty(text.GetText()))
		{
			return;
		}
		GraphicsState state = graphics.Save();
		if (text.GetTransform() != null)
		{
			using (Matrix matrix = ToMatrix(text.GetTransform()))
			{
				graphics.MultiplyTransform(matrix);
			}
		}
		float baseline = text.GetLocation().Y;
		if (text.IsSuperscript())
		{
			baseline -= font.GetSize() / 3f;
		}
		else if (text.IsSubscript())
		{
			baseline += font.GetSize() / 6f;
		}
		graphics.TranslateTransform(text.GetLocation().X, baseline);
		if (text.GetSpacing() > 0f)
		{
			graphics.ScaleTransform(text.GetSpacing(), 1f);
		}
		using (Font native = font.CreateNativeFont())
		{
			using (SolidBrush brush = new SolidBrush(text.GetColor()))
			{
				graphics.DrawString(text.GetText(), native, brush, 0f, -font.GetAscent(), FontCache.StringFormat);
			}
		}
		graphics.Restore(state);
	}

	private static Matrix ToMatrix(TransformMatrix transform)
	{
		float[] e = transform.GetElements();
		return new Matrix(e[0], e[1], e[2], e[3], e[4], e[5]);
	}

	// The path's figures in the coordinates of its parent (its own transform applied).
	private static GraphicsPath ToGraphicsPath(ClipPath shape)
	{
		GraphicsPath path = new GraphicsPath(shape.GetFillMode());
		foreach (ChartPageData item in shape.GetItems())
		{
			PathSegmentGroup figure = item as PathSegmentGroup;
			if (figure == null)
			{
				continue;
			}
			// the segments start at the figure's start point and each goes on from where the one before ended
			path.StartFigure();
			foreach (ChartPageData segment in figure.GetItems())
			{
				if (segment is LineSegment)
				{
					float[] coords = ((LineSegment)segment).GetPoints();
					PointF[] points = new PointF[coords.Length / 2];
					for (int i = 0; i < points.Length; i++)
					{
						points[i] = new PointF(coords[i * 2], coords[i * 2 + 1]);
					}
					path.AddLines(points);
				}
				else if (segment is CurveGroup)
				{
					foreach (BezierCurve curve in ((CurveGroup)segment).GetCurves())
					{
						path.AddBezier(curve.GetStart(), curve.GetControl1(), curve.GetControl2(), curve.GetEnd());
					}
				}
			}
			if (figure.IsFilled())
			{
				path.CloseFigure();
			}
		}
		if (shape.GetTransform() != null)
		{
			using (Matrix matrix = ToMatrix(shape.GetTransform()))
			{
				path.Transform(matrix);
			}
		}
		return path;
	}

	private static Pen ToPen(DashedPen source)
	{
		Pen pen;
		if (source.Brush is ColorBrush)
		{
			pen = new Pen(((ColorBrush)source.Brush).Color, source.Width);
		}
		else if (source.SourceBrush != null)
		{
			pen = new Pen(source.SourceBrush, source.Width);
		}
		else
		{
			pen = new Pen(source.Color, source.Width);
		}
		pen.StartCap = source.StartCap;
		pen.EndCap = source.EndCap;
		pen.DashCap = source.DashCap;
		pen.LineJoin = source.LineJoin;
		pen.MiterLimit = source.MiterLimit;
		pen.DashStyle = source.DashStyle;
		if (source.DashStyle == DashStyle.Custom && source.DashPattern != null)
		{
			pen.DashPattern = source.DashPattern;
		}
		pen.DashOffset = source.DashOffset;
		return pen;
	}
}

// A named area of a page (a cell, picture or link target): its bounds and its name.
internal partial class ChartLayoutItem : ChartPageData
{
	private RectangleF bounds;
	private string name;

	public ChartLayoutItem(RectangleF bounds, string name)
	{
		this.bounds = bounds;
		this.name = name;
	}

	public RectangleF GetBounds()
	{
		return bounds;
	}

	public string GetName()
	{
		return name;
	}
}

// The metafile type the EMF exporter chose (EMF+ for a chart or page preview saved as EmfPlus), for the page converter's metafile.
internal partial class EmfExporter
{
	internal static System.Drawing.Imaging.EmfType MetafileType
	{
		get
		{
			return emfType;
		}
	}
}
