/*
 * Builds drop-shadow shapes for a layout tree by walking it as a ContentVisitor and collecting new
 * filled or stroked ChartPath copies in shadowItems. CollectShadowItems prepares shared state: the
 * node's outer matrix, the projection about the source bounds, and the result list. It then passes
 * the visitor to the node so the Visit and Leave overrides run. Nodes and paths push a combined
 * matrix that their leave callbacks pop, and each node saves and restores hasFilledPath on its own
 * stack. Every point goes through ProjectPoint and OffsetPoint, once per shadow copy (two when the
 * type is Double).
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Shadow;

internal class ShadowLayoutVisitor : ContentVisitor
{
	/// <summary>
	/// Supplies projection coefficients, per-shadow offsets and brushes, the shadow type and the
	/// ahjm() flag.
	/// </summary>
	private readonly ShadowContext context;
	/// <summary>
	/// Holds the running product of the matrices of enclosing nodes and paths, with the innermost
	/// on top.
	/// </summary>
	private readonly Stack transformStack = new Stack();
	/// <summary>
	/// Shadow paths for the path or image being visited, indexed in step with shadowFigures.
	/// </summary>
	private ArrayList shadowPaths;
	private ArrayList shadowFigures;
	/// <summary>
	/// Moves points so that the projection origin sits at the anchor point computed in
	/// SetupProjection.
	/// </summary>
	private TransformMatrix projectionOffset;
	private TransformMatrix projectionTransform;
	private TransformMatrix scaleTransform;
	private TransformMatrix nodeTransform;
	private ArrayList shadowItems;
	/// <summary>
	/// True while the current node's figures are shadowed only when figure.olg() is true; see
	/// DetectFilledPath.
	/// </summary>
	private bool hasFilledPath;
	private readonly Stack filledFlags = new Stack();

	public ShadowLayoutVisitor(ShadowContext shadowContext)
	{
		context = shadowContext;
	}

	public ArrayList CollectShadowItems(LayoutNode node)
	{
		// Keeps the node's matrix without its last two elements, so nodeTransform carries only
		// that part of the node's transform into scaleTransform.
		if (TransformMatrix.alhv(node.Primary(), null))
		{
			nodeTransform = new TransformMatrix(node.Primary().alho(), node.Primary().alhp(), node.Primary().alhq(), node.Primary().alhr(), 0f, 0f);
		}
		shadowItems = new ArrayList();
		// The projection must exist before traversal starts, because ProjectPoint reads
		// projectionOffset for every point.
		SetupProjection(node);
		node.__n454f63ac30c8322997ef025e(this);
		return shadowItems;
	}

	public override void Visit(LayoutNode node)
	{
		// This push is balanced by the pop in LeaveLayoutNode, and the saved flag is restored
		// there too, so sibling nodes do not inherit each other's state.
		PushTransform(node.Primary());
		filledFlags.Push(hasFilledPath);
		DetectFilledPath(node);
		base.Visit(node);
	}

	public override void LeaveLayoutNode(LayoutNode node)
	{
		PopTransform();
		hasFilledPath = (bool)filledFlags.Pop();
		base.Visit2(node);
	}

	private void DetectFilledPath(LayoutNode node)
	{
		hasFilledPath = false;
		// The check runs only for nodes with two or more children; a single filled path leaves the
		// flag false.
		if (node.izn() > 1)
		{
			for (int i = 0; i < node.izn(); i++)
			{
				ChartPath path = node.izm(i) as ChartPath;
				if (path != null && path.izy() != null)
				{
					hasFilledPath = true;
					return;
				}
			}
		}
	}

	private void SetupProjection(LayoutNode node)
	{
		RectangleF rectangleF = GetShadowSourceBounds(node);
		projectionOffset = new TransformMatrix();
		// The anchor is the middle of the bounds shifted by the context factor. For example, width
		// 100 with ahjt() 0 gives offsetX 50, and ahjt() 0.5 gives 100.
		float offsetX = rectangleF.Width * (0.5f + (float)context.ahjt());
		float offsetY = rectangleF.Height * (0.5f + (float)context.ahju());
		// Translating by minus the anchor here and back by plus the anchor in projectionTransform
		// applies the 2x2 context matrix about the anchor rather than about the origin.
		projectionOffset.alhv(0f - offsetX - rectangleF.X, 0f - offsetY - rectangleF.Y, MatrixOrder.Append);
		projectionTransform = new TransformMatrix((float)context.ahjp(), (float)context.ahjq(), (float)context.ahjr(), (float)context.ahjs(), 0f, 0f);
		projectionTransform.alhv(offsetX + rectangleF.X, offsetY + rectangleF.Y, MatrixOrder.Append);
	}

	private RectangleF GetShadowSourceBounds(LayoutNode node)
	{
		BoundsCalculator2 calculator = new BoundsCalculator2();
		RectangleF rectangleF = calculator.__nf5ca38f748a1d6eaf726b8a4(node);
		// Only the first child counts here, and only when it is a ChartPath; otherwise no inset is
		// applied.
		ChartPath path = node.izn() > 0 ? node.izm(0) as ChartPath : null;
		float lineWidth;
		if (path != null && path.izw() != null)
		{
			lineWidth = path.izw().yzh();
		}
		else
		{
			lineWidth = 0f;
		}
		// Insets by half the line width on every side. For example, X 10, width 100 and line width
		// 4 give X 12 and width 96.
		return new RectangleF(rectangleF.X + lineWidth / 2f, rectangleF.Y + lineWidth / 2f, rectangleF.Width - lineWidth, rectangleF.Height - lineWidth);
	}

	public override void Visit(ChartPath path)
	{
		PushTransform(path.Primary());
		// A fresh list is created for each path; AppendShadowItems pops the transform pushed just
		// above.
		shadowPaths = new ArrayList();
		shadowPaths.Add(new ChartPath(path.izw()));
		if (context.ahjv() == BasicShadowType.Double)
		{
			shadowPaths.Add(new ChartPath(path.izw()));
		}
		SetupScaleTransform(path);
		base.Visit(path);
	}

	private void SetupScaleTransform(ChartPath path)
	{
		// Paths without a pen, without a fill, or with a line width of 1 or less get no extra
		// scaling, only the projection and nodeTransform.
		if (path == null || path.izw() == null || path.izy() == null || path.izw().yzh() <= 1f)
		{
			scaleTransform = projectionTransform.alif();
			if (TransformMatrix.alhv(nodeTransform, null))
			{
				scaleTransform.alhv(nodeTransform, MatrixOrder.Append);
			}
			return;
		}
		float lineWidth = path.izw().yzh();
		RectangleF rectangleF = GetTransformedBounds(path);
		PointF pointF = new PointF(rectangleF.Left + rectangleF.Width / 2f, rectangleF.Top + rectangleF.Height / 2f);
		float scaleX;
		if (rectangleF.Width <= lineWidth)
		{
			scaleX = 1f;
		}
		else
		{
			scaleX = 1f + lineWidth / (rectangleF.Width - lineWidth);
		}
		float scaleY;
		if (rectangleF.Height <= lineWidth)
		{
			scaleY = 1f;
		}
		else
		{
			scaleY = 1f + lineWidth / (rectangleF.Height - lineWidth);
		}
		scaleTransform = new TransformMatrix();
		// Scales about the centre of the transformed bounds, then prepends the projection so that
		// it is applied first.
		scaleTransform.alhv(0f - pointF.X, 0f - pointF.Y, MatrixOrder.Append);
		scaleTransform.alhx(scaleX, scaleY, MatrixOrder.Append);
		scaleTransform.alhv(pointF.X, pointF.Y, MatrixOrder.Append);
		scaleTransform.alhv(projectionTransform, MatrixOrder.Prepend);
		if (TransformMatrix.alhv(nodeTransform, null))
		{
			scaleTransform.alhv(nodeTransform, MatrixOrder.Append);
		}
	}

	private RectangleF GetTransformedBounds(ChartPath path)
	{
		RectangleF rectangleF = new BoundsCalculator2().__nf5ca38f748a1d6eaf726b8a4(path);
		return CurrentTransform.alhv(rectangleF);
	}

	public override void AppendShadowItems(ChartPath path)
	{
		PopTransform();
		if (shadowPaths.Count == 0)
		{
			return;
		}
		// When ahjm() is set, paths whose izy() and pen yzn() are both absent or empty produce no
		// shadow.
		if (context.ahjm() && (path.izy() == null || path.izy().IsEmpty()) && (path.izw() == null || path.izw().yzn() == null || path.izw().yzn().IsEmpty()))
		{
			return;
		}
		// Walks backwards so the second shadow of a Double type is added before the first.
		for (int i = shadowPaths.Count - 1; i >= 0; i--)
		{
			if (((ChartPath)shadowPaths[i]).izn() == 0 || (path.izy() == null && path.izw() == null))
			{
				continue;
			}
			ChartPath shadow;
			// A path with izy() gets a filled shadow; a path with a pen only gets a stroked one.
			if (path.izy() != null)
			{
				shadow = CreateFilledShadow(i);
			}
			else
			{
				shadow = CreateStrokedShadow(i);
			}
			shadowItems.Add(shadow);
		}
	}

	public override void Visit(PathFigure2 figure)
	{
		shadowFigures = new ArrayList();
		// Inside a node flagged by DetectFilledPath, figures with olg() false get no shadow
		// figure. Their commands then return early because shadowFigures is empty.
		if (!hasFilledPath || figure.olg())
		{
			PathFigure2 shadowFigure = new PathFigure2();
			shadowFigure.olh(figure.olg());
			shadowFigures.Add(shadowFigure);
		}
		if (context.ahjv() == BasicShadowType.Double && shadowFigures.Count > 0)
		{
			PathFigure2 copy = (PathFigure2)((PathFigure2)shadowFigures[0]).DeepCopy();
			shadowFigures.Add(copy);
		}
		base.Visit(figure);
	}

	public override void LeaveItemGroup(PathFigure2 figure)
	{
		if (shadowFigures.Count == 0)
		{
			return;
		}
		// Relies on shadowPaths having at least as many entries as shadowFigures; both lists get
		// their second entry from the same Double check.
		for (int i = 0; i < shadowFigures.Count; i++)
		{
			((ChartPath)shadowPaths[i]).__n454f63ac30c8322997ef025e((PathFigure2)shadowFigures[i]);
		}
		base.Visit(figure);
	}

	public override void Visit(BezierCommand command)
	{
		if (shadowFigures.Count == 0)
		{
			return;
		}
		// All four points are projected once and then shifted separately for each shadow copy.
		BezierCurve2 curve = command.aqef();
		PointF startPoint = ProjectPoint(curve.aszv());
		BezierCurve2 curve2 = command.aqef();
		PointF endPoint = ProjectPoint(curve2.aszz());
		BezierCurve2 curve3 = command.aqef();
		PointF firstControl = ProjectPoint(curve3.aszw());
		BezierCurve2 curve4 = command.aqef();
		PointF secondControl = ProjectPoint(curve4.aszx());
		for (int i = 0; i < shadowFigures.Count; i++)
		{
			BezierCommand shadowCommand = new BezierCommand(OffsetPoint(startPoint, i), OffsetPoint(firstControl, i), OffsetPoint(secondControl, i), OffsetPoint(endPoint, i));
			((PathFigure2)shadowFigures[i]).__n454f63ac30c8322997ef025e(shadowCommand);
		}
		base.Visit(command);
	}

	public override void Visit(PathElement element)
	{
		if (shadowFigures.Count == 0)
		{
			return;
		}
		PathElement[] array = new PathElement[shadowFigures.Count];
		for (int i = 0; i < shadowFigures.Count; i++)
		{
			array[i] = new PathElement();
		}
		// Each source point becomes one point in every shadow element, keeping the point order the
		// same.
		for (int pointIndex = 0; pointIndex < element.adle().Count; pointIndex++)
		{
			PointF pointF = ProjectPoint((PointF)element.adle()[pointIndex]);
			for (int i = 0; i < shadowFigures.Count; i++)
			{
				array[i].adle().Add(OffsetPoint(pointF, i));
			}
		}
		for (int i = 0; i < shadowFigures.Count; i++)
		{
			((PathFigure2)shadowFigures[i]).__n454f63ac30c8322997ef025e(array[i]);
		}
		base.Visit(element);
	}

	public override void Visit(ImageElement2 image)
	{
		// Passing null takes the simple branch, so images get the projection and nodeTransform but
		// no line-width scaling.
		SetupScaleTransform(null);
		int shadowCount = context.ahjv() == BasicShadowType.Double ? 2 : 1;
		RectangleF bounds = image.ahfc();
		// The image is shadowed as the quadrilateral of its four projected corners, ordered
		// top-left, top-right, bottom-right, bottom-left.
		PointF[] corners = new PointF[4]
		{
			ProjectPoint(new PointF(bounds.Left, bounds.Top)),
			ProjectPoint(new PointF(bounds.Right, bounds.Top)),
			ProjectPoint(new PointF(bounds.Right, bounds.Bottom)),
			ProjectPoint(new PointF(bounds.Left, bounds.Bottom))
		};
		shadowPaths = new ArrayList();
		for (int i = 0; i < shadowCount; i++)
		{
			PathElement pathElement = new PathElement();
			for (int num = 0; num < corners.Length; num++)
			{
				pathElement.adle().Add(OffsetPoint(corners[num], i));
			}
			PathFigure2 figure = new PathFigure2();
			figure.__n454f63ac30c8322997ef025e(pathElement);
			figure.olh(true);
			ChartPath chartPath = new ChartPath();
			chartPath.__n454f63ac30c8322997ef025e(figure);
			shadowPaths.Add(chartPath);
		}
		for (int num = shadowPaths.Count - 1; num >= 0; num--)
		{
			if (((ChartPath)shadowPaths[num]).izn() == 0)
			{
				continue;
			}
			shadowItems.Add(CreateFilledShadow(num));
		}
		base.Visit(image);
	}

	private PointF ProjectPoint(PointF point)
	{
		point = CurrentTransform.alhv(point);
		point = projectionOffset.alhv(point);
		// Divides by a perspective term. For example, x 5, y 0 and ahjn() 0.02 give divisor
		// 10·5·0.02 + 1 = 2, so x becomes 2.5. When the coefficients are 0, the divisor is 1 and
		// the point is unchanged.
		float divisor = (float)(10f * point.X * context.ahjn() + 10f * point.Y * context.ahjo() + 1d);
		point = new PointF(point.X / divisor, point.Y / divisor);
		point = scaleTransform.alhv(point);
		return point;
	}

	private PointF OffsetPoint(PointF point, int shadowIndex)
	{
		// Each shadow copy gets its own offset from the context, selected by shadowIndex.
		return new PointF(point.X + (float)context.ahjm(shadowIndex), point.Y + (float)context.ahjn(shadowIndex));
	}

	private ChartPath CreateFilledShadow(int shadowIndex)
	{
		ChartPath source = (ChartPath)shadowPaths[shadowIndex];
		ChartPath shadow = (ChartPath)source.DeepCopy();
		// Clears the pen and fills the copy with the brush from ahjo(shadowIndex).
		shadow.izx((Pen2)null);
		shadow.izx(new BrushHandle(context.ahjo(shadowIndex)));
		return shadow;
	}

	private ChartPath CreateStrokedShadow(int shadowIndex)
	{
		ChartPath source = (ChartPath)shadowPaths[shadowIndex];
		ChartPath shadow = (ChartPath)source.DeepCopy();
		// Clears the brush, passes source.izw().yzf() to izx, then gives the copy's izw() a brush
		// from ahjo(shadowIndex).
		shadow.izx((Brush2)null);
		shadow.izx(source.izw().yzf());
		shadow.izw().yzf(new BrushHandle(context.ahjo(shadowIndex)));
		return shadow;
	}

	private void PushTransform(TransformMatrix transform)
	{
		TransformMatrix matrix = CurrentTransform.alif();
		// Prepends the element's own matrix (identity when absent) to a copy of the current one,
		// so the stack holds the combined matrix.
		matrix.alhv(TransformMatrix.alhv(transform, null) ? transform : new TransformMatrix(), MatrixOrder.Prepend);
		transformStack.Push(matrix);
	}

	private void PopTransform()
	{
		transformStack.Pop();
	}

	private TransformMatrix CurrentTransform
	{
		get
		{
			// Pushes an identity matrix lazily, so reads on an empty stack still work. That base
			// entry stays on the stack after balanced pops.
			if (transformStack.Count == 0)
			{
				transformStack.Push(new TransformMatrix());
			}
			return (TransformMatrix)transformStack.Peek();
		}
	}
}
