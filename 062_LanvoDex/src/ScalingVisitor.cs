/*
 * Scales the geometry of a node tree in place by a single factor. ApplyScale stores the factor,
 * clears the visited set and walks the tree. Each Enter first checks the shared hashtable, so an
 * object reached along several routes is scaled only once per pass. Points, sizes, pen widths and
 * gradient data are multiplied by the factor. Matrices are rebuilt so they work on coordinates
 * that are already scaled. Fonts change only when ScaleStrokes is true.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class ScalingVisitor : PsVisitor
{
	private bool scaleStrokes;

	private float factor;

	private readonly Hashtable visited = new Hashtable();

	public bool ScaleStrokes
	{
		get
		{
			return scaleStrokes;
		}
		set
		{
			scaleStrokes = value;
		}
	}

	private float Factor
	{
		get
		{
			return factor;
		}
		set
		{
			factor = value;
		}
	}

	public void ConvertUnits(PsNode node, PsUnits from, PsUnits to)
	{
		if (from == to)
		{
			return;
		}
		// The scale is the ratio of the underlying integer values of the target and source units.
		// A target of 2 and a source of 8 give 0.25.
		ApplyScale(node, (double)(int)to / (double)(int)from);
	}

	public void ApplyScale(PsNode node, double scale)
	{
		if (scale == 1.0)
		{
			return;
		}
		// Clearing the set on each pass lets a later call scale the same objects again.
		ResetVisited();
		Factor = (float)scale;
		node.Accept(this);
	}

	private void ResetVisited()
	{
		visited.Clear();
	}

	public override void Enter(DocumentNode node)
	{
		if (AlreadyVisited(node))
		{
			return;
		}
		node.SetParent(Scale(node.GetParent()));
		node.SetSettings(Scale(node.GetSettings()));
		if (node.GetHandle() != null)
		{
			((PsNode)node.GetHandle()).Accept(this);
		}
	}

	public RectangleF ScaleRectangle(RectangleF rectangle)
	{
		return new RectangleF(rectangle.X * Factor, rectangle.Y * Factor, rectangle.Width * Factor, rectangle.Height * Factor);
	}

	public override void Enter(TextElement2 element)
	{
		if (AlreadyVisited(element))
		{
			return;
		}
		if (element.Clip() != null)
		{
			((PsNode)element.Clip()).Accept(this);
		}
		element.Transform(Scale(element.Transform()));
		if (element.Font() != null)
		{
			Scale(element.Font());
		}
		element.Location(Scale(element.Location()));
		element.Size(Scale(element.Size()));
	}

	public override void Enter(PsPath path)
	{
		if (AlreadyVisited(path))
		{
			return;
		}
		path.Owner(Scale(path.Owner()));
		if (path.Options() != null)
		{
			Scale(path.Options());
		}
		if (path.Style() != null)
		{
			Scale(path.Style());
		}
		// Earlier paths linked through Previous are visited in turn, and the visited set stops a
		// chain that leads back to a path already seen.
		if (path.Previous() != null)
		{
			((PsNode)path.Previous()).Accept(this);
		}
	}

	public override void Enter(Polyline polyline)
	{
		if (AlreadyVisited(polyline))
		{
			return;
		}
		for (int i = 0; i < polyline.Points.Count; i++)
		{
			polyline.Points[i] = Scale((PointF)polyline.Points[i]);
		}
	}

	public override void Enter(CurveSegment segment)
	{
		if (AlreadyVisited(segment))
		{
			return;
		}
		// A new curve is built from the four scaled points and assigned back to the segment in one
		// step.
		CubicBezier curve = default(CubicBezier);
		curve.FirstControl(Scale(segment.Quad().FirstControl()));
		curve.SecondControl(Scale(segment.Quad().SecondControl()));
		curve.EndPoint(Scale(segment.Quad().EndPoint()));
		curve.StartPoint(Scale(segment.Quad().StartPoint()));
		segment.Quad(curve);
	}

	public override void Enter(ImageElement image)
	{
		if (AlreadyVisited(image))
		{
			return;
		}
		image.Context(Scale(image.Context()));
		image.Location(Scale(image.Location()));
		image.Size(Scale(image.Size()));
	}

	public override void Enter(PositionedText text)
	{
		if (AlreadyVisited(text))
		{
			return;
		}
		text.Location(Scale(text.Location()));
	}

	public override void Enter(PointElement element)
	{
		if (AlreadyVisited(element))
		{
			return;
		}
		element.Position(Scale(element.Position()));
	}

	public override void Enter(TextFrame frame)
	{
		if (AlreadyVisited(frame))
		{
			return;
		}
		((Annotation)frame).Transform(Scale(frame.Transform()));
		frame.Size(Scale(frame.Size()));
	}

	public override void Enter(DataRecord record)
	{
		if (AlreadyVisited(record))
		{
			return;
		}
		((Annotation)record).Transform(Scale(record.Transform()));
		record.Width(record.Width() * Factor);
	}

	public override void Enter(TextBlock2 block)
	{
		if (AlreadyVisited(block))
		{
			return;
		}
		block.Transform(Scale(block.Transform()));
	}

	private RenderSettings Scale(RenderSettings settings)
	{
		if (settings != null)
		{
			// A new settings object with the same mode is returned, and the original is left
			// unchanged.
			return new RenderSettings(Scale(settings.Matrix()), settings.Mode());
		}
		return null;
	}

	private TransformMatrix Scale(TransformMatrix matrix)
	{
		if (TransformMatrix.AreEqual(matrix, null))
		{
			return null;
		}
		// The matrix is conjugated: a scale by the factor is appended and a scale by its inverse
		// is prepended. Points are therefore divided by the factor before the matrix and
		// multiplied after it, so the matrix gives scaled results for scaled inputs.
		TransformMatrix scaled = matrix.Clone();
		scaled.Scale(Factor, Factor, MatrixOrder.Append);
		scaled.Scale((float)(1.0 / Factor), (float)(1.0 / Factor), MatrixOrder.Prepend);
		return scaled;
	}

	private void Scale(ScaledFont font)
	{
		if (AlreadyVisited(font))
		{
			return;
		}
		// Fonts are resized only when ScaleStrokes is set, while Scale(PenOptions) always
		// multiplies pen widths.
		if (scaleStrokes)
		{
			font.Scale(Factor);
		}
	}

	private void Scale(PsBrush brush)
	{
		if (brush == null)
		{
			return;
		}
		// Brushes that are not PsWrappedBrush are left unchanged.
		if (!(brush is PsWrappedBrush))
		{
			return;
		}
		if (AlreadyVisited(brush))
		{
			return;
		}
		PsWrappedBrush wrapped = (PsWrappedBrush)brush;
		wrapped.SetTransform(Scale(wrapped.GetTransform()));
		// Linear gradients also scale their bounds rectangle. Path gradients scale their center
		// and visit their path. Other brush types get only the transform.
		switch (brush.GetBrushType())
		{
		case PsBrushType.LinearGradient:
			{
				GradientBrush gradient = (GradientBrush)brush;
				gradient.Bounds(ScaleRectangle(gradient.Bounds()));
				break;
			}
		case PsBrushType.PathGradient:
			{
				PathGradientBrush2 pathGradient = (PathGradientBrush2)brush;
				pathGradient.Center = Scale(pathGradient.Center);
				((PsNode)pathGradient.Path).Accept(this);
				break;
			}
		}
	}

	private void Scale(PenOptions pen)
	{
		if (AlreadyVisited(pen))
		{
			return;
		}
		pen.Width(pen.Width() * Factor);
	}

	private PointF Scale(PointF point)
	{
		return new PointF(point.X * Factor, point.Y * Factor);
	}

	private SizeF Scale(SizeF size)
	{
		return new SizeF(size.Width * Factor, size.Height * Factor);
	}

	/// <summary>
	/// The first call for an item records it and returns false. Later calls in the same pass with
	/// an equal key return true.
	/// </summary>
	private bool AlreadyVisited(object item)
	{
		if (visited.Contains(item))
		{
			return true;
		}
		visited.Add(item, null);
		return false;
	}
}
