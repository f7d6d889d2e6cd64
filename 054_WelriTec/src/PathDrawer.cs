/// <summary>
/// Walks an element tree and rebuilds it as a new group of drawing elements, adding one element
/// each time a segment is drawn, each backed by a 3D scene of extruded outlines. Every segment gets
/// a fresh scene whose first entry tilts the vehicle model about its pivot. Outline sources fill
/// the newest point group at z = -Elevation, and AddPolylinePoints then adds a back copy and side
/// edges. Scene and root are shared fields reset by VisitSegment and VisitRootLayer, so the visit
/// methods rely on the base visitor calling them in that order.
/// </summary>
internal class PathDrawer : ShapeVisitor
{
	private readonly BrushOperation brush;
	private VehicleModel model;
	private Scene scene;
	private ElementGroup root;
	private bool useMatrix;
	internal PathDrawer(GameContext context)
	{
		brush = new BrushOperation(ArgbColor.Black, 0.15f);
		model = new VehicleModel(context);
	}
	internal ElementGroup AttachRoot(ElementGroup group, bool matrix)
	{
		// useMatrix is read by every DrawSegment during this visit, so it must be set before
		// Accept.
		useMatrix = matrix;
		((IVisitable)group).Accept((ShapeVisitor)this);
		// Returns the group built by the last VisitRootLayer call, or null if no visit ever
		// reached one.
		return root;
	}
	public override void VisitRootLayer(ElementGroup group)
	{
		root = new ElementGroup();
		base.VisitRootLayer(group);
	}
	public override void VisitSegment(DrawingElement element)
	{
		scene = new Scene();
		base.VisitSegment(element);
	}
	public override void DrawSegment(DrawingElement element)
	{
		ApplyModelTransform();
		if (!useMatrix)
		{
			((ElementContainer)root).Add((IVisitable)CreatePositionedElement());
		}
		else
		{
			((ElementContainer)root).Add((IVisitable)CreateMatrixElement());
		}
		base.DrawSegment(element);
	}
	private void ApplyModelTransform()
	{
		Transform transform = new Transform();
		// Moving the pivot to the origin, rotating, then moving back tilts the scene about the
		// model's pivot rather than the origin.
		transform.Translate(-model.Pivot().X, -model.Pivot().Y, 0f);
		transform.Rotate(model.TiltAngle(), model.TiltAxis());
		transform.Translate(model.Pivot().X, model.Pivot().Y, 0f);
		((IShapeList)scene).Add(transform);
	}
	public override void VisitPolyline(BrushTransform polyline)
	{
		((IShapeList)scene).Add((IShapeNode)new ShapeGroup2());
		base.VisitPolyline(polyline);
	}
	public override void AddPolylinePoints(BrushTransform polyline)
	{
		// The front group is the last scene entry, filled by the point or arc source visits; once
		// the back copy and edges are added below, it is no longer last.
		ShapeGroup2 front = (ShapeGroup2)((IShapeList)scene).Get(((IShapeList)scene).Count() - 1);
		ShapeGroup2 back = (ShapeGroup2)((IShapeNode)front).Clone();
		Transform offset = new Transform();
		// Front points sit at z = -Elevation, so this offset puts the back at z = Depth; with
		// Elevation 2 and Depth 3, the front is at -2 and the back at 3.
		offset.Translate(0f, 0f, model.Elevation() + model.Depth());
		((IShapeList)back).Add(offset);
		((IShapeList)scene).Add((IShapeNode)back);
		// Each side edge joins a front point to the same point on the back copy, Elevation + Depth
		// along z.
		for (int i = 0; i < ((IShapeList)front).Count(); i++)
		{
			ShapeGroup2 edge = new ShapeGroup2();
			PathPoint start = (PathPoint)((IShapeList)front).Get(i).Clone();
			PathPoint end = (PathPoint)((IShapeNode)start).Clone();
			end.OffsetZ(model.Elevation() + model.Depth());
			((IShapeList)edge).Add((IShapeNode)start);
			((IShapeList)edge).Add((IShapeNode)end);
			((IShapeList)scene).Add((IShapeNode)edge);
		}
		base.AddPolylinePoints(polyline);
	}
	public override void VisitPointSource(CurvePath path)
	{
		for (int i = 0; i < path.Points().Count; i++)
		{
			System.Drawing.PointF location = (System.Drawing.PointF)path.Points()[i];
			PathPoint point = new PathPoint(location.X, location.Y, -model.Elevation());
			((IShapeList)(ShapeGroup2)((IShapeList)scene).Get(((IShapeList)scene).Count() - 1)).Add((IShapeNode)point);
		}
		base.VisitPointSource(path);
	}
	public override void VisitArcSource(CurveSet curve)
	{
		// The step shrinks as the curve gets longer: length 25 gives (int)2 + 1 = 3, a step of
		// 0.0833; length 55 gives 6, a step of 0.0417, which is raised to 0.05 below. Lengths
		// under 15 keep a step of 0.25.
		float step = 0.25f / ((int)((GeometryMath.Length(curve.Points()) - 5d) / 10d) + 1);
		if (step < 0.05f)
		{
			step = 0.05f;
		}
		// Starting at 0.25 makes the first check pass, so the curve's start point is always
		// emitted.
		float distance = 0.25f;
		float position = 0f;
		// Accumulated float steps may skip exactly 1, so the last step is clamped to 1 to sample
		// the endpoint.
		while (position <= 1f)
		{
			double curvature = GeometryMath.Curvature(curve.Points(), position);
			distance += step;
			// A point is kept where the curve bends sharply, after 0.25 of parameter distance
			// since the last kept point, or at the endpoint.
			if (curvature > 0.005 || distance >= 0.25f || position == 1f)
			{
				System.Drawing.PointF location = GeometryMath.PointAt(curve.Points(), position);
				PathPoint point = new PathPoint(location.X, location.Y, -model.Elevation());
				((IShapeList)(ShapeGroup2)((IShapeList)scene).Get(((IShapeList)scene).Count() - 1)).Add((IShapeNode)point);
				distance = 0f;
			}
			position = (position < 1f && position + step > 1f) ? 1f : position + step;
		}
		base.VisitArcSource(curve);
	}
	private DrawingElement CreateMatrixElement()
	{
		Transform transform = Transform.FromMatrix(model.Matrix());
		return CreateElement(transform);
	}
	private DrawingElement CreatePositionedElement()
	{
		Transform transform = Transform.FromPosition(new PathPoint(model.PositionX(), model.PositionY(), model.PositionZ()), model.Heading());
		return CreateElement(transform);
	}
	private DrawingElement CreateElement(Transform transform)
	{
		PathNode node = new PathNode(transform);
		((IShapeNode)scene).AddChild((IDrawable)node);
		node.Element().ApplyBrush(brush);
		return node.Element();
	}
}
