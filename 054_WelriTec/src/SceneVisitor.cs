/*
 * Turns a document tree into a SceneGroup of transforms and step groups, and gathers in a new
 * GroupNode the contexts of the transform nodes it adds. Container visits start a fresh scene and
 * group visits start a fresh result. Leaf visits append an empty TransformGroup that the following
 * point and spiral visits fill with steps. Spoke visits copy that group as a shifted back face and
 * pair each front step with its back step.
 */
using System.Drawing;

internal class SceneVisitor : DocumentVisitor {
	private ViewState2 viewState;
	private SceneGroup scene;
	private readonly CurveTension tension;
	private GroupNode result;
	private bool frontView;

	internal SceneVisitor(PathBuilder builder) {
		this.tension = new CurveTension(ArgbColor.DefaultColor, 0.15f);
		this.viewState = new ViewState2(builder);
	}

	internal GroupNode AcceptNode(GroupNode node, bool frontView) {
		this.frontView = frontView;
		((IPathItem)node).Accept((DocumentVisitor)this);
		return this.result;
	}

	public override void VisitGroup(GroupNode node) {
		this.result = new GroupNode();
		base.VisitGroup(node);
	}

	public override void VisitContainer(FitContext context) {
		this.scene = new SceneGroup();
		base.VisitContainer(context);
	}

	public override void VisitToggle(FitContext context) {
		this.AddViewTransform();
		if (this.frontView) {
			((ElementContainer)this.result).Add((IPathItem)this.CreateFrontNode());
		} else {
			((ElementContainer)this.result).Add((IPathItem)this.CreateAxisNode());
		}

		base.VisitToggle(context);
	}

	/// <summary>
	/// Rotates about the view centre: moves the centre to the origin, rotates, then moves it back.
	/// </summary>
	private void AddViewTransform() {
		Transform2 transform = new Transform2();
		transform.Translate(-this.viewState.GetCenter().X, -this.viewState.GetCenter().Y, 0f);
		transform.Rotate(this.viewState.GetRotation(), this.viewState.GetRotationAxis());
		transform.Translate(this.viewState.GetCenter().X, this.viewState.GetCenter().Y, 0f);
		((SceneContainer)this.scene).Add(transform);
	}

	public override void VisitLeaf(CurvePath path) {
		((SceneContainer)this.scene).Add((ISceneChild)new TransformGroup());
		base.VisitLeaf(path);
	}

	public override void VisitSpokes(CurvePath path) {
		// Relies on the scene's last child being the TransformGroup filled by the preceding leaf,
		// point and spiral visits.
		TransformGroup last = (TransformGroup)((SceneContainer)this.scene).GetAt(((SceneContainer)this.scene).GetCount() - 1);
		TransformGroup copy = (TransformGroup)((ISceneChild)last).Clone();
		Transform2 shift = new Transform2();
		// Steps are built at z = -offset, so a shift of offset + depth puts the copy at z = depth,
		// the z that each back step below is given.
		shift.Translate(0f, 0f, this.viewState.GetOffset() + this.viewState.GetDepth());
		((SceneContainer)copy).Add(shift);
		((SceneContainer)this.scene).Add((ISceneChild)copy);
		for (int i = 0; i < ((SceneContainer)last).GetCount(); i++) {
			TransformGroup side = new TransformGroup();
			TransformStep front = (TransformStep)((SceneContainer)last).GetAt(i).Clone();
			TransformStep back = (TransformStep)((ISceneChild)front).Clone();
			back.SetZ(this.viewState.GetDepth());
			((SceneContainer)side).Add((ISceneChild)front);
			((SceneContainer)side).Add((ISceneChild)back);
			((SceneContainer)this.scene).Add((ISceneChild)side);
		}

		base.VisitSpokes(path);
	}

	public override void VisitPoints(PointPath path) {
		for (int i = 0; i < path.GetPoints().Count; i++) {
			System.Drawing.PointF point = (System.Drawing.PointF)path.GetPoints()[i];
			TransformStep step = new TransformStep(point.X, point.Y, -this.viewState.GetOffset());
			((SceneContainer)(TransformGroup)((SceneContainer)this.scene).GetAt(((SceneContainer)this.scene).GetCount() - 1)).Add((ISceneChild)step);
		}

		base.VisitPoints(path);
	}

	public override void VisitSpiral(CurveGeometry geometry) {
		// Samples more finely on longer spirals: length 5 gives an increment of 0.25, length 45
		// gives 40 / 10 + 1 = 5 and so 0.05, and any finer increment is held at 0.05.
		float increment = 0.25f / ((int)((SpiralMath.GetLength(geometry.GetPoints()) - 5.0) / 10.0) + 1);
		if (increment < 0.05f) {
			increment = 0.05f;
		}

		// Starting at 0.25 makes the first sample, at t = 0, always emit a step.
		float sinceLast = 0.25f;
		for (float t = 0f; t < 1f + increment; t += increment) {
			if (t > 1f) {
				t = 1f;
			}

			// Besides the end point, a step is added where the deviation exceeds 0.005 or where a
			// quarter of the t range has passed since the last step.
			double deviation = SpiralMath.GetDeviation(geometry.GetPoints(), t);
			sinceLast += increment;
			// Repeated float additions seldom reach exactly 1, so the last pass is clamped to 1
			// and the end point always gets a step.
			if (deviation > 0.005 || sinceLast >= 0.25f || t == 1f) {
				System.Drawing.PointF point = SpiralMath.PointAt(geometry.GetPoints(), t);
				TransformStep step = new TransformStep(point.X, point.Y, -this.viewState.GetOffset());
				((SceneContainer)(TransformGroup)((SceneContainer)this.scene).GetAt(((SceneContainer)this.scene).GetCount() - 1)).Add((ISceneChild)step);
				sinceLast = 0f;
			}
		}

		base.VisitSpiral(geometry);
	}

	private FitContext CreateFrontNode() {
		Transform2 transform = Transform2.FromOrientation(this.viewState.GetOrientation());
		return this.AddTransformNode(transform);
	}

	private FitContext CreateAxisNode() {
		Transform2 transform = Transform2.FromAxisAngle(new TransformStep(this.viewState.GetAxisX(), this.viewState.GetAxisY(), this.viewState.GetAxisZ()), this.viewState.GetAxisAngle());
		return this.AddTransformNode(transform);
	}

	/// <summary>
	/// Both view variants go through here, so the scene gets the transform node and the result gets
	/// its context with the shared tension.
	/// </summary>
	private FitContext AddTransformNode(Transform2 transform) {
		TransformNode node = new TransformNode(transform);
		((ISceneChild)this.scene).Add((SceneItem)node);
		node.GetContext().SetTension(this.tension);
		return node.GetContext();
	}
}
