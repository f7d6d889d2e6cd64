internal partial class ExtrusionBuilder : GeometrySink
{
	private Settings settings;

	private bool useMatrix;

	internal ExtrusionBuilder(ShapeProperties properties)
	{
		material = new Material(MaterialColors.Default, 0.15f);
		settings = new Settings(properties);
	}

	/// <summary>
	/// Accept calls back into this sink's Visit, Begin and End methods; those fill rootNode, which
	/// is returned.
	/// </summary>
	internal Node Render(Node node, bool applyMatrix)
	{
		useMatrix = applyMatrix;
		((GeometryNode)node).Accept((GeometrySink)this);
		return rootNode;
	}

	public override void VisitNode(Node node)
	{
		// Every visited node starts a new root, so a later render never holds children from an
		// earlier one.
		rootNode = new Node();
		base.VisitNode(node);
	}

	public override void BeginGeometry(Geometry geometry)
	{
		// Each figure of this geometry adds its ShapeGroups to this group, which is then
		// transformed and attached.
		currentGroup = new ModelGroup();
		base.BeginGeometry(geometry);
	}

	public override void EndGeometry(Geometry geometry)
	{
		ApplyCenterRotation();
		if (useMatrix)
		{
			((NodeContainer)rootNode).AddChild((GeometryNode)CreateMatrixGeometry());
		}
		else
		{
			((NodeContainer)rootNode).AddChild((GeometryNode)CreateAxisGeometry());
		}
		base.EndGeometry(geometry);
	}

	private void ApplyCenterRotation()
	{
		// Moving the center to the origin, rotating and moving back turns the shape about its own
		// center rather than about the origin.
		Matrix3D matrix = new Matrix3D();
		matrix.Translate(-settings.Center().X, -settings.Center().Y, 0f);
		matrix.Rotate(settings.RotationX(), settings.RotationY());
		matrix.Translate(settings.Center().X, settings.Center().Y, 0f);
		((IElementList)currentGroup).Transform(matrix);
	}

	public override void BeginFigure(Figure figure)
	{
		((IElementList)currentGroup).Add((ModelElement)new ShapeGroup());
		base.BeginFigure(figure);
	}

	public override void EndFigure(Figure figure)
	{
		// The front outline is the last ShapeGroup, added by BeginFigure and filled with vertices
		// at z = -FrontOffset.
		ShapeGroup front = (ShapeGroup)(object)((IElementList)currentGroup).GetAt(((IElementList)currentGroup).Count() - 1);
		ShapeGroup back = (ShapeGroup)(object)((ModelElement)front).Clone();
		Matrix3D offset = new Matrix3D();
		// Shifting by FrontOffset + Depth puts the back at z = Depth; with FrontOffset 2 and Depth
		// 10, a front vertex at z = -2 ends at z = 10.
		offset.Translate(0f, 0f, settings.FrontOffset() + settings.Depth());
		((IElementList)back).Transform(offset);
		((IElementList)currentGroup).Add((ModelElement)back);
		// Each front vertex gets a two-point edge joining it to its copy at z = Depth, matching
		// the back outline.
		for (int i = 0; i < ((IElementList)front).Count(); i++)
		{
			ShapeGroup edge = new ShapeGroup();
			Vector3 near = (Vector3)(object)((IElementList)front).GetAt(i).Clone();
			Vector3 far = (Vector3)(object)((ModelElement)near).Clone();
			far.SetZ(settings.Depth());
			((IElementList)edge).Add((ModelElement)near);
			((IElementList)edge).Add((ModelElement)far);
			((IElementList)currentGroup).Add((ModelElement)edge);
		}
		base.EndFigure(figure);
	}

	public override void VisitPoints(PointSequence points)
	{
		for (int i = 0; i < points.Points().Count; i++)
		{
			System.Drawing.PointF pointF = (System.Drawing.PointF)points.Points()[i];
			// Vertices go into the last ShapeGroup, the one the enclosing BeginFigure added.
			Vector3 vertex = new Vector3(pointF.X, pointF.Y, -settings.FrontOffset());
			((IElementList)(ShapeGroup)(object)((IElementList)currentGroup).GetAt(((IElementList)currentGroup).Count() - 1)).Add((ModelElement)vertex);
		}
		base.VisitPoints(points);
	}

	public override void VisitCurve(CurveSegment curve)
	{
		// Longer curves get smaller steps: a length of 25 gives 0.25 / (2 + 1) ≈ 0.083, while any
		// length up to 15 gives 0.25, and lengths of 55 or more fall to the 0.05 floor below.
		float step = 0.25f / ((int)((BezierMath.GetLength(curve.Curve()) - 5.0) / 10.0) + 1);
		if (step < 0.05f)
		{
			step = 0.05f;
		}
		// Starting at 0.25 makes the first sample, at t = 0, pass the gap test and be kept.
		float sinceLast = 0.25f;
		for (float t = 0f; t <= 1f; t += step)
		{
			double curvature = BezierMath.GetCurvature(curve.Curve(), t);
			sinceLast += step;
			// A sample is kept where the curve bends sharply, when t has advanced 0.25 since the
			// last kept point, or at t = 1.
			if (curvature > 0.005 || sinceLast >= 0.25f || t == 1f)
			{
				System.Drawing.PointF pointF = BezierMath.GetPoint(curve.Curve(), t);
				Vector3 vertex = new Vector3(pointF.X, pointF.Y, -settings.FrontOffset());
				((IElementList)(ShapeGroup)(object)((IElementList)currentGroup).GetAt(((IElementList)currentGroup).Count() - 1)).Add((ModelElement)vertex);
				sinceLast = 0f;
			}
		}
		base.VisitCurve(curve);
	}

	private Geometry CreateMatrixGeometry()
	{
		Matrix3D matrix = Matrix3D.FromMatrix(settings.Matrix());
		return CreateGeometry(matrix);
	}

	private Geometry CreateAxisGeometry()
	{
		Matrix3D matrix = Matrix3D.FromAxisAngle(new Vector3(settings.AxisX(), settings.AxisY(), settings.AxisZ()), settings.Angle());
		return CreateGeometry(matrix);
	}

	/// <summary>
	/// The group is attached to a source carrying the final transform, and its output geometry
	/// takes the shared material.
	/// </summary>
	private Geometry CreateGeometry(Matrix3D transform)
	{
		ShapeSource source = new ShapeSource(transform);
		((ModelElement)currentGroup).Attach((ElementSource)source);
		source.Output().SetMaterial(material);
		return source.Output();
	}
}
