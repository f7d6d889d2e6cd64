internal partial class Shape3DBuilder : ShapeVisitor
{
	internal Shape3DBuilder(PathShape A_0)
	{
		// A single ArcParams instance is shared by every node that AddTransformNode creates.
		arcParams = new ArcParams(ArgbColor.DefaultColor, 0.15f);
		layout = new ShapeLayout(A_0);
	}

	internal BorderSet AttachTo(BorderSet A_0, bool A_1)
	{
		// The flag must be set before Accept, because RenderContent reads it during the traversal
		// to choose the rotation or the scale node.
		useRotation = A_1;
		((IAcceptable)A_0).Accept(this);
		return rootNode;
	}

	public override void BuildRootNode(BorderSet A_0)
	{
		// Each traversal starts a new root, so AttachTo returns only the nodes added during this
		// call.
		rootNode = new BorderSet();
		base.BuildRootNode(A_0);
	}

	public override void BuildGroupNode(Shape2 A_0)
	{
		container = new ShapeContainer2();
		base.BuildGroupNode(A_0);
	}

	public override void RenderContent(Shape2 A_0)
	{
		// The layout transform is added to the container before AddTransformNode adds the arc
		// node.
		ApplyLayoutTransform();
		if (useRotation)
		{
			((Collection)rootNode).AddChild((IAcceptable)CreateRotationNode());
		}
		else
		{
			((Collection)rootNode).AddChild((IAcceptable)CreateScaleNode());
		}
		base.RenderContent(A_0);
	}

	private void ApplyLayoutTransform()
	{
		Transform3D val = new Transform3D();
		// Translating to the origin, shearing and translating back makes the shear pivot on the
		// layout centre rather than on the origin.
		val.Translate(-layout.Center().X, -layout.Center().Y, 0f);
		val.Shear(layout.SkewY(), layout.Depth());
		val.Translate(layout.Center().X, layout.Center().Y, 0f);
		container.Add(val);
	}

	public override void AddNewShape(SpiralShape A_0)
	{
		container.Add((IRenderable)new Polyline3D());
		base.AddNewShape(A_0);
	}

	public override void BuildSpiralSegments(SpiralShape A_0)
	{
		// The front outline is the most recent container item, the polyline added in AddNewShape.
		Polyline3D front = (Polyline3D)container.ItemAt(container.Count() - 1);
		Polyline3D back = (Polyline3D)((IRenderable)front).Clone();
		Transform3D shift = new Transform3D();
		// If OffsetX is 2 and OffsetY is 3, front vertices sit at z -2, and the back copy is
		// shifted by 5 to z 3.
		shift.Translate(0f, 0f, layout.OffsetX() + layout.OffsetY());
		back.Add(shift);
		container.Add((IRenderable)back);
		// One two-point connector per front vertex joins its front position to its copy at z =
		// OffsetY.
		for (int i = 0; i < front.Count(); i++)
		{
			Polyline3D p = new Polyline3D();
			Vertex3 val = (Vertex3)front.ItemAt(i).Clone();
			Vertex3 val2 = (Vertex3)((IRenderable)val).Clone();
			val2.SetZ(layout.OffsetY());
			p.Add((IRenderable)val);
			p.Add((IRenderable)val2);
			container.Add((IRenderable)p);
		}
		base.BuildSpiralSegments(A_0);
	}

	public override void AddPathVertices(PointSequence A_0)
	{
		for (int i = 0; i < A_0.Points().Count; i++)
		{
			System.Drawing.PointF val = (System.Drawing.PointF)A_0.Points()[i];
			Vertex3 val2 = new Vertex3(val.X, val.Y, -layout.OffsetX());
			((Polyline3D)container.ItemAt(container.Count() - 1)).Add((IRenderable)val2);
		}
		base.AddPathVertices(A_0);
	}

	public override void AnimateSpiralGrowth(BezierSegment2 A_0)
	{
		// Longer curves get finer steps: length 25 gives 0.25/3 ≈ 0.083, and length 105 gives
		// about 0.023, which is raised to 0.05.
		float step = 0.25f / ((int)((BezierMath.ArcLength(A_0.Curve()) - 5d) / 10d) + 1);
		if (step < 0.05f)
		{
			step = 0.05f;
		}
		// Starting at 0.25 guarantees a vertex at t = 0.
		float distance = 0.25f;
		float t = 0f;
		while (t <= 1f)
		{
			double curvature = BezierMath.CurvatureAt(A_0.Curve(), t);
			distance += step;
			if (curvature > 0.005 || distance >= 0.25f || t == 1f)
			{
				System.Drawing.PointF val = BezierMath.PointAt(A_0.Curve(), t);
				Vertex3 val2 = new Vertex3(val.X, val.Y, -layout.OffsetX());
				((Polyline3D)container.ItemAt(container.Count() - 1)).Add((IRenderable)val2);
				distance = 0f;
			}
			// t is clamped to exactly 1 so the end point is always sampled before the loop exits.
			t = (t < 1f && t + step > 1f) ? 1f : t + step;
		}
		base.AnimateSpiralGrowth(A_0);
	}

	private Shape2 CreateRotationNode()
	{
		Transform3D val = Transform3D.CreateRotation(layout.Rotation());
		return AddTransformNode(val);
	}

	private Shape2 CreateScaleNode()
	{
		Transform3D val = Transform3D.CreateScaling(new Vertex3(layout.ScaleX(), layout.ScaleY(), layout.SkewX()), layout.Origin());
		return AddTransformNode(val);
	}

	private Shape2 AddTransformNode(Transform3D A_0)
	{
		ArcSegment val = new ArcSegment(A_0);
		((IRenderable)container).AddNode(val);
		val.Shape().SetArcParams(arcParams);
		return val.Shape();
	}
}
