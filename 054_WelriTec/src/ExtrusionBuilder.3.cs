/*
 * Builds extruded 3D versions of connector shapes while visiting a shape group. AttachGroup starts
 * the visit, BeginGroup makes a fresh resultGroup, and BeginSequence makes a fresh paths list for
 * each shape. Points and sampled curve points form a front outline at z = -FrontDepth.
 * UpdateElements then adds a shifted back copy and front-to-back edges, and EmitShape appends the
 * centre rotation and adds the projected shape to resultGroup.
 */
using System.Drawing;

internal class ExtrusionBuilder : ShapeVisitor
{
	private ShapeParameters parameters;

	private bool useViewTransform;

	internal ExtrusionBuilder(ExtrusionFormat format)
	{
		// Smooth style and 0.15 are applied to every shape that CreateShape returns.
		pathOptions = new ConnectorPathOptions(ConnectorStyle.Smooth, 0.15f);
		parameters = new ShapeParameters(format);
	}

	internal ShapeGroup AttachGroup(ShapeGroup group, bool useView)
	{
		useViewTransform = useView;
		((IGroupVisitor)group).Accept(this);
		// BeginGroup assigns resultGroup during the visit above.
		return resultGroup;
	}

	public override void BeginGroup(ShapeGroup group)
	{
		resultGroup = new ShapeGroup();
		base.BeginGroup(group);
	}

	public override void BeginSequence(ConnectorShape shape)
	{
		paths = new PathList();
		base.BeginSequence(shape);
	}

	public override void EmitShape(ConnectorShape shape)
	{
		ApplyCenterRotation();
		// The flag from AttachGroup chooses between the fixed view matrix and the perspective
		// projection from the viewpoint.
		if (!useViewTransform)
		{
			((IShapeContainer)resultGroup).AddChild((IGroupVisitor)CreateProjectedShape());
		}
		else
		{
			((IShapeContainer)resultGroup).AddChild((IGroupVisitor)CreateViewShape());
		}
		base.EmitShape(shape);
	}

	private void ApplyCenterRotation()
	{
		Transform3D transform = new Transform3D();
		transform.Translate(0f - parameters.RotationCenter.X, 0f - parameters.RotationCenter.Y, 0f);
		transform.Rotate(parameters.RotationAngle, parameters.RotationAxis);
		transform.Translate(parameters.RotationCenter.X, parameters.RotationCenter.Y, 0f);
		((IElementList)paths).Add(transform);
	}

	public override void AddElement(PolylinePath path)
	{
		((IElementList)paths).Add((IElement)new ShapeElement());
		base.AddElement(path);
	}

	public override void UpdateElements(PolylinePath path)
	{
		IElementList pathList = (IElementList)paths;
		// Works on the last element, which AddElement created and AddPoints or AddCurve filled.
		ShapeElement frontElement = (ShapeElement)pathList.GetItem(pathList.Count - 1);
		ShapeElement backElement = (ShapeElement)((IElement)frontElement).Clone();
		Transform3D transform = new Transform3D();
		// With FrontDepth 10 and ExtrusionDepth 30, front points at z = -10 end up at z = 20 on
		// the back.
		transform.Translate(0f, 0f, parameters.FrontDepth + parameters.ExtrusionDepth);
		((IElementList)backElement).Add(transform);
		pathList.Add((IElement)backElement);
		for (int i = 0; i < ((IElementList)frontElement).Count; i++)
		{
			ShapeElement edge = new ShapeElement();
			Point3D frontPoint = (Point3D)((IElementList)frontElement).GetItem(i).Clone();
			Point3D backPoint = (Point3D)((IElement)frontPoint).Clone();
			backPoint.OffsetZ(parameters.FrontDepth + parameters.ExtrusionDepth);
			((IElementList)edge).Add((IElement)frontPoint);
			((IElementList)edge).Add((IElement)backPoint);
			pathList.Add((IElement)edge);
		}
		base.UpdateElements(path);
	}

	public override void AddPoints(PointCollection points)
	{
		for (int i = 0; i < points.Points.Count; i++)
		{
			PointF pointF = (PointF)points.Points[i];
			Point3D point3D = new Point3D(pointF.X, pointF.Y, 0f - parameters.FrontDepth);
			ShapeElement lastElement = (ShapeElement)((IElementList)paths).GetItem(((IElementList)paths).Count - 1);
			((IElementList)lastElement).Add((IElement)point3D);
		}
		base.AddPoints(points);
	}

	public override void AddCurve(CurveSegment curve)
	{
		// Longer curves get finer steps. A length of 25 gives 0.25/3, about 0.083. Lengths under
		// 15 give 0.25. A length of 55 gives 0.25/6, which the clamp below raises to 0.05.
		float step = 0.25f / ((int)((GeometryHelper.GetLength(curve.Bezier) - 5.0) / 10.0) + 1);
		if (step < 0.05f)
		{
			step = 0.05f;
		}
		// Starting at 0.25 means the first sample, at t = 0, is always emitted.
		float distance = 0.25f;
		// The last step is clamped to exactly 1, so the curve's end is sampled before the loop
		// exits.
		for (float t = 0f; t <= 1f; t = (t < 1f && t + step > 1f) ? 1f : t + step)
		{
			double curvature = GeometryHelper.GetCurvature(curve.Bezier, t);
			distance += step;
			// Keeps a point on sharp bends, after every 0.25 of parameter travel, and at the end.
			if (curvature > 0.005 || distance >= 0.25f || t == 1f)
			{
				PointF pointF = GeometryHelper.GetPoint(curve.Bezier, t);
				Point3D point3D = new Point3D(pointF.X, pointF.Y, 0f - parameters.FrontDepth);
				ShapeElement lastElement = (ShapeElement)((IElementList)paths).GetItem(((IElementList)paths).Count - 1);
				((IElementList)lastElement).Add((IElement)point3D);
				distance = 0f;
			}
		}
		base.AddCurve(curve);
	}

	private ConnectorShape CreateViewShape()
	{
		Transform3D transform = Transform3D.FromMatrix(parameters.ViewTransform);
		return CreateShape(transform);
	}

	private ConnectorShape CreateProjectedShape()
	{
		Transform3D transform = Transform3D.CreatePerspective(new Point3D(parameters.ViewpointX, parameters.ViewpointY, parameters.ViewpointZ), parameters.ProjectionScale);
		return CreateShape(transform);
	}

	private ConnectorShape CreateShape(Transform3D transform)
	{
		ShapeWrapper wrapper = new ShapeWrapper(transform);
		((IElement)paths).AppendChild((INode)wrapper);
		wrapper.Shape.ApplyOptions(pathOptions);
		return wrapper.Shape;
	}
}
