/// <summary>
/// Walks a node tree as a visitor and builds a RenderContext and a SegmentList from it. VisitGroup
/// starts a new result and VisitSegment a new segment list. VisitLayout adds two stroked faces to
/// the result and adds a view transform to the segments. VisitText opens a figure, and VisitPoints
/// and VisitAnimation append vertices at depth -upe() to the last entry of the segment list.
/// VisitItems then adds a depth-shifted back figure and one edge per vertex. Each visit reads state
/// that an earlier visit set, so the order of visits matters.
/// </summary>
internal class SceneBuilder : NodeVisitor
{
	private LayoutMetrics2 metrics;

	private SegmentList segments;

	private RenderContext result;

	private bool reverseOrder;

	internal SceneBuilder(ShapeRenderer renderer)
	{
		edgeStroke = new StrokeStyle(ArgbColor.__n4fc82b26aecb47d2868c4efb, 0.15f);
		metrics = new LayoutMetrics2(renderer);
	}

	private readonly StrokeStyle edgeStroke;

	/// <summary>
	/// The result comes from the VisitGroup run during the accept call. It is null if no group was
	/// visited.
	/// </summary>
	internal RenderContext AttachNode(RenderContext node, bool reverse)
	{
		reverseOrder = reverse;
		((ShapeElement)node).__nd6d824abba4afde81129c71d((NodeVisitor)this);
		return result;
	}

	public override void VisitGroup(RenderContext group)
	{
		result = new RenderContext();
		base.VisitGroup(group);
	}

	public override void VisitSegment(GraphicsPath2 path)
	{
		segments = new SegmentList();
		base.VisitSegment(path);
	}

	public override void VisitLayout(GraphicsPath2 path)
	{
		// reverseOrder only changes the order of the two faces. Because AddFace also adds to
		// segments, it changes their order there as well.
		if (reverseOrder)
		{
			((IContentGroup)result).__nd6d824abba4afde81129c71d((ShapeElement)CreatePivotFace());
			((IContentGroup)result).__nd6d824abba4afde81129c71d((ShapeElement)CreateBaseFace());
		}
		else
		{
			((IContentGroup)result).__nd6d824abba4afde81129c71d((ShapeElement)CreateBaseFace());
			((IContentGroup)result).__nd6d824abba4afde81129c71d((ShapeElement)CreatePivotFace());
		}
		AddViewTransform();
		base.VisitLayout(path);
	}

	/// <summary>
	/// Calls with (-X,-Y,0) and then (X,Y,0) around the upm()/upk() call, so that middle step acts
	/// about the point upn() and not about the origin.
	/// </summary>
	private void AddViewTransform()
	{
		Matrix3D transform = new Matrix3D();
		transform.__n5feceb66ffc86f38d952786c(-metrics.upn().X, -metrics.upn().Y, 0f);
		transform.__n5feceb66ffc86f38d952786c(metrics.upm(), metrics.upk());
		transform.__n5feceb66ffc86f38d952786c(metrics.upn().X, metrics.upn().Y, 0f);
		((IContainer)segments).__ne7f6c011776e8db7cd330b54(transform);
	}

	public override void VisitText(ClipRegion region)
	{
		((IContainer)segments).__ne7f6c011776e8db7cd330b54((IElement)new PathFigure());
		base.VisitText(region);
	}

	public override void VisitItems(ClipRegion region)
	{
		// Takes the last entry of the segment list as the front figure, so VisitText and the
		// vertex visits must already have run.
		PathFigure figure = (PathFigure)((IContainer)segments).__ne7f6c011776e8db7cd330b54(((IContainer)segments).__ne7f6c011776e8db7cd330b54() - 1);
		PathFigure backFigure = (PathFigure)((IElement)figure).__n2c624232cdd221771294dfbb();
		Matrix3D depthShift = new Matrix3D();
		// Vertices were placed at depth -upe(), so an offset of upe()+upf() takes them to upf().
		depthShift.__n5feceb66ffc86f38d952786c(0f, 0f, metrics.upe() + metrics.upf());
		((IContainer)backFigure).__ne7f6c011776e8db7cd330b54(depthShift);
		((IContainer)segments).__ne7f6c011776e8db7cd330b54((IElement)backFigure);
		// Each edge joins a front vertex to a point derived from it with upf(), which ties the two
		// faces of the outline together.
		for (int i = 0; i < ((IContainer)figure).__ne7f6c011776e8db7cd330b54(); i++)
		{
			PathFigure edge = new PathFigure();
			Point3D start = (Point3D)((IContainer)figure).__ne7f6c011776e8db7cd330b54(i).__n2c624232cdd221771294dfbb();
			Point3D end = (Point3D)((IElement)start).__n2c624232cdd221771294dfbb();
			end.__n7902699be42c8a8e46fbbb45(metrics.upf());
			((IContainer)edge).__ne7f6c011776e8db7cd330b54((IElement)start);
			((IContainer)edge).__ne7f6c011776e8db7cd330b54((IElement)end);
			((IContainer)segments).__ne7f6c011776e8db7cd330b54((IElement)edge);
		}
		base.VisitItems(region);
	}

	public override void VisitPoints(PointPath points)
	{
		for (int i = 0; i < points.__n29db0c6782dbd5000559ef4d().Count; i++)
		{
			System.Drawing.PointF pointF = (System.Drawing.PointF)points.__n29db0c6782dbd5000559ef4d()[i];
			Point3D vertex = new Point3D(pointF.X, pointF.Y, -metrics.upe());
			((IContainer)(PathFigure)((IContainer)segments).__ne7f6c011776e8db7cd330b54(((IContainer)segments).__ne7f6c011776e8db7cd330b54() - 1)).__ne7f6c011776e8db7cd330b54((IElement)vertex);
		}
		base.VisitPoints(points);
	}

	public override void VisitAnimation(AnimationFrame frame)
	{
		// Splits the parameter range by the value from GeometryHelper.irz. A value of 25 gives
		// (25-5)/10 = 2, then 3, so the step is 0.25/3. A value of 205 gives 0.25/21, which is
		// raised to the 0.05 floor.
		float step = 0.25f / ((int)((GeometryHelper.irz(frame.__n29db0c6782dbd5000559ef4d()) - 5.0) / 10.0) + 1);
		if (step < 0.05f)
		{
			step = 0.05f;
		}
		// Starting at 0.25 makes the test pass at t = 0, so the first point is always emitted.
		float sinceLastPoint = 0.25f;
		for (float t = 0f; t <= 1f; t += step)
		{
			double curvature = GeometryHelper.iry(frame.__n29db0c6782dbd5000559ef4d(), t);
			sinceLastPoint += step;
			// Keeps a sample where the curvature exceeds 0.005, after 0.25 of the parameter has
			// passed without a point, or at the end of the range.
			if (curvature > 0.005 || sinceLastPoint >= 0.25f || t == 1f)
			{
				System.Drawing.PointF pointF = GeometryHelper.irz(frame.__n29db0c6782dbd5000559ef4d(), t);
				Point3D vertex = new Point3D(pointF.X, pointF.Y, -metrics.upe());
				((IContainer)(PathFigure)((IContainer)segments).__ne7f6c011776e8db7cd330b54(((IContainer)segments).__ne7f6c011776e8db7cd330b54() - 1)).__ne7f6c011776e8db7cd330b54((IElement)vertex);
				sinceLastPoint = 0f;
			}
		}
		base.VisitAnimation(frame);
	}

	private GraphicsPath2 CreateBaseFace()
	{
		Matrix3D transform = Matrix3D.__nd4735e3a265e16eee03f5971(metrics.upg());
		return AddFace(transform);
	}

	private GraphicsPath2 CreatePivotFace()
	{
		Matrix3D transform = Matrix3D.__n5feceb66ffc86f38d952786c(new Point3D(metrics.upj(), metrics.uph(), metrics.upl()), metrics.upi());
		return AddFace(transform);
	}

	/// <summary>
	/// Adds the transformed segment to the segment list, so a prior VisitSegment must have set
	/// segments. Returns its path with the edge stroke applied.
	/// </summary>
	private GraphicsPath2 AddFace(Matrix3D transform)
	{
		TransformedSegment segment = new TransformedSegment(transform);
		((IElement)segments).__ne7f6c011776e8db7cd330b54((IRenderable)segment);
		segment.__nd4735e3a265e16eee03f5971().__nd6d824abba4afde81129c71d(edgeStroke);
		return segment.__nd4735e3a265e16eee03f5971();
	}
}
