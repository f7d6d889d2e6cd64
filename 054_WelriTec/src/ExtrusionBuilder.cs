/*
 * Turns a 2D path canvas into a wireframe extrusion drawn as 2D paths. Wrap records the projection
 * mode and makes the canvas visit this object. Each shape starts a new result canvas, each path a
 * new 3D model, and each subpath a new polygon, which polyline and Bezier segments fill with
 * points at depth -ForeDepth. When a subpath ends, a back copy and one two-point side edge per
 * front point are added. When a path ends, the model is rotated about the rotation center and
 * projected into the result. Points are added to the model's last child, so this visit order is
 * required.
 */
using System;
using System.Drawing;
using System.Linq;

internal class ExtrusionBuilder : DrawingVisitor
{
	#region Fields

	private WrapParameters parameters;
	private Model3D model;
	private PathCanvas result;

	/// <summary>
	/// Chooses parallel over perspective projection in VisitPathEnd; it is set afresh by each Wrap
	/// call.
	/// </summary>
	private bool parallel;

	private readonly StrokeStyle edgeStroke = new StrokeStyle(LineColor.Edge, 0.15f);

	#endregion Fields

	#region Constructors

	internal ExtrusionBuilder(RenderContext context)
	{
		parameters = new WrapParameters(context);
	}

	#endregion Constructors

	#region Methods

	internal PathCanvas Wrap(PathCanvas canvas, bool isParallel)
	{
		parallel = isParallel;

		canvas.Accept(this);

		return result;
	}

	public override void VisitShape(PathCanvas canvas)
	{
		result = new PathCanvas();
		base.OnShapeVisited(canvas);
	}

	public override void VisitPath(DrawingPath path)
	{
		model = new Model3D();

		base.OnPathStarted(path);
	}

	public override void VisitPathEnd(DrawingPath path)
	{
		ApplyRotation();
		if (parallel)
			result.Add(ProjectParallel());

		else
			result.Add(ProjectPerspective());

		base.OnPathEnded(path);
	}

	private void ApplyRotation()
	{
		Matrix3D rotation = new Matrix3D();

		// Moves the rotation center to the origin, rotates, then moves it back, so the model turns
		// about that center rather than the origin; the three steps only work in this order.
		rotation.Translate(-parameters.RotationCenter().X, -parameters.RotationCenter().Y, 0);
		rotation.Rotate(parameters.RotationAngleX(), parameters.RotationAngleY());
		rotation.Translate(parameters.RotationCenter().X, parameters.RotationCenter().Y, 0);

		model.AddTransform(rotation);
	}

	public override void VisitSubpath(DrawingSubpath subpath)
	{
		model.Add(new Polygon3D());
		base.OnVisited(subpath);
	}

	public override void VisitSubpathEnd(DrawingSubpath subpath)
	{
		// The subpath's own polygon is the model's last child here, because VisitSubpath appended
		// it and segment visits only add points to it.
		Polygon3D front = (Polygon3D)model.GetChild(model.Count() - 1);
		Polygon3D back = (Polygon3D)front.Clone();

		Matrix3D depthShift = new Matrix3D();
		// Front points sit at z = -ForeDepth; shifting by ForeDepth + BackDepth puts the back copy
		// at z = BackDepth. For example, fore 2 and back 3 shift by 5, from -2 to 3.
		depthShift.Translate(0, 0, parameters.ForeDepth() + parameters.BackDepth());
		back.AddTransform(depthShift);

		model.Add(back);

		// Each front point gets a side edge from its own copy to a copy whose z is set to
		// BackDepth, joining the front and back outlines.
		for (int i = 0; i < front.Count(); i++)
		{
			Polygon3D side = new Polygon3D();
			Point3D nearPoint = (Point3D)front.GetChild(i).Clone();
			Point3D farPoint = (Point3D)nearPoint.Clone();
			farPoint.SetZ(parameters.BackDepth());

			side.Add(nearPoint);
			side.Add(farPoint);
			model.Add(side);
		}

		base.OnSubpathEnded(subpath);
	}

	public override void VisitPolyline(PolylineSegment polyline)
	{
		for (int i = 0; i < polyline.Points().Count; i++)
		{
			PointF point = (PointF)polyline.Points()[i];
			Point3D point3D = new Point3D(point.X,
				point.Y, -parameters.ForeDepth());

			((Polygon3D)model.GetChild(model.Count() - 1)).Add(point3D);
		}

		base.OnVisited(polyline);
	}

	public override void VisitBezier(BezierSegment bezier)
	{
		// The t step shrinks with curve length: 0.25 divided by one more than (length - 5) / 10
		// truncated. A length of 20 gives 0.25 / 2 = 0.125, 50 gives 0.25 / 5 = 0.05, and anything
		// under 15 gives 0.25. The 0.05 floor limits sampling to about 21 steps.
		float step = 0.25f / ((int)((BezierMath.CurveLength(bezier.Curve()) - 5d) / 10d) + 1);
		if (step < 0.05f) step = 0.05f;

		// Starting at 0.25 pushes the first sum past the spacing threshold, so the point at t = 0
		// is always emitted.
		float sinceLastPoint = 0.25f;

		// When the next step would overshoot 1, t snaps to exactly 1 so the end point is sampled;
		// the step after t = 1 ends the loop.
		for (float t = 0; t <= 1; t = (t < 1 && t + step > 1) ? 1 : t + step)
		{
			double curvature = BezierMath.CurvatureAt(bezier.Curve(), t);
			sinceLastPoint += step;
			// A point is kept where the curve bends (curvature above 0.005), after at least 0.25
			// of t without one, or at the end.
			if (curvature > 0.005 || sinceLastPoint >= 0.25f || t == 1)
			{
				PointF point = BezierMath.PointOnCurve(bezier.Curve(), t);
				Point3D point3D = new Point3D(point.X, point.Y, -parameters.ForeDepth());

				((Polygon3D)model.GetChild(model.Count() - 1)).Add(point3D);

				sinceLastPoint = 0;
			}
		}

		base.OnBezierVisited(bezier);
	}

	private DrawingPath ProjectParallel()
	{
		Matrix3D projection = Matrix3D.CreateParallel(parameters.ProjectionDirection());
		return Project(projection);
	}

	private DrawingPath ProjectPerspective()
	{
		Matrix3D projection = Matrix3D.CreatePerspective(new Point3D(
			parameters.ViewpointX(), parameters.ViewpointY(), parameters.ViewpointZ()),
			parameters.ViewingDistance());

		return Project(projection);
	}

	private DrawingPath Project(Matrix3D projection)
	{
		Projector3D projector = new Projector3D(projection);
		model.Accept(projector);
		// Every projected edge, front, back and side alike, gets the thin edge stroke.
		projector.Result().SetStroke(edgeStroke);

		return projector.Result();
	}

	#endregion Methods
}
