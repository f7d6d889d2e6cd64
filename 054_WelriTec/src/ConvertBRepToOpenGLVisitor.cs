/*
 * Walks a CompositeShape as a visitor and builds a new CompositeShape whose items are made from 2D
 * paths and arcs placed in 3D using values from metrics. AddGroup stores the flat flag, starts the
 * walk and returns the result that VisitGroup created. VisitItem starts a fresh node list,
 * VisitShape appends a Shape2 that path and arc visits fill with vertices, and AddShapes adds a
 * shifted outline and per-vertex pairs. RenderItem adds a flat or view item to the result
 * depending on the flag.
 */
using System.Drawing;
class ConvertBRepToOpenGLVisitor : IPropertySource {
	private SceneMetrics metrics;

	/// <summary>
	/// Replaced on each VisitItem; shape, path and arc visits work on its last element.
	/// </summary>
	private SceneNodeList nodes;

	private CompositeShape result;

	private bool flat;

	private readonly Highlight highlight;
	internal ConvertBRepToOpenGLVisitor(IShapeContext A_0) {
		highlight = new Highlight(ArgbColor.__n4fc82b26aecb47d2868c4efb, 0.15f);
		metrics = new SceneMetrics(A_0);
	}

	internal CompositeShape AddGroup(CompositeShape A_0, bool A_1) {
		flat = A_1;
		// Returns whatever result the latest VisitGroup created, so a walk that never reaches
		// VisitGroup returns the previous value.
		A_0.__n454f63ac30c8322997ef025e(this);
		return result;
	}

	public override void VisitGroup(CompositeShape A_0) {
		result = new CompositeShape();
		base.VisitGroup(A_0);
	}

	public override void VisitItem(GeometryHelper3 A_0) {
		nodes = new SceneNodeList();
		base.VisitItem(A_0);
	}

	public override void RenderItem(GeometryHelper3 A_0) {
		// The transform is pushed first, so it comes before the item node in the list.
		PushCenteredRotation();
		if (flat) {
			result.__n454f63ac30c8322997ef025e(CreateFlatItem());
		}
		else {
			result.__n454f63ac30c8322997ef025e(CreateViewItem());
		}
		base.RenderItem(A_0);
	}

	private void PushCenteredRotation() {
		Transform3D a = new Transform3D();
		// Offsetting by -yrm, applying yrl and yrj, then offsetting back centres the middle step
		// on yrm's X and Y, with z untouched.
		a.__n5feceb66ffc86f38d952786c(-metrics.yrm().X, -metrics.yrm().Y, 0);
		a.__n5feceb66ffc86f38d952786c(metrics.yrl(), metrics.yrj());
		a.__n5feceb66ffc86f38d952786c(metrics.yrm().X, metrics.yrm().Y, 0);
		nodes.__ne7f6c011776e8db7cd330b54(a);
	}

	public override void VisitShape(ElementGroup A_0) {
		nodes.__ne7f6c011776e8db7cd330b54(new Shape2());
		base.VisitShape(A_0);
	}

	public override void AddShapes(ElementGroup A_0) {
		// The last node must be the Shape2 appended by VisitShape; any other node type makes this
		// cast throw.
		Shape2 a = ((Shape2)nodes.__ne7f6c011776e8db7cd330b54(nodes.__ne7f6c011776e8db7cd330b54() - 1));
		Shape2 b = ((Shape2)a.__n2c624232cdd221771294dfbb());
		Transform3D c = new Transform3D();
		// The second outline lies yrd + yre further along z than the vertices placed at -yrd.
		c.__n5feceb66ffc86f38d952786c(0, 0, metrics.yrd() + metrics.yre());
		b.__ne7f6c011776e8db7cd330b54(c);
		nodes.__ne7f6c011776e8db7cd330b54(b);
		for (int d = 0; d < a.__ne7f6c011776e8db7cd330b54(); ++d) {
			Shape2 e = new Shape2();
			Vertex3 p = ((Vertex3)a.__ne7f6c011776e8db7cd330b54(d).__n2c624232cdd221771294dfbb());
			Vertex3 s = ((Vertex3)p.__n2c624232cdd221771294dfbb());
			s.__n7902699be42c8a8e46fbbb45(metrics.yre());
			e.__ne7f6c011776e8db7cd330b54(p);
			e.__ne7f6c011776e8db7cd330b54(s);
			nodes.__ne7f6c011776e8db7cd330b54(e);
		}
		base.AddShapes(A_0);
	}

	public override void VisitPath(Line2 A_0) {
		for (int a = 0; a < A_0.__n5ef6fdf32513aa7cd11f72be().Count; ++a) {
			PointF b = ((PointF)A_0.__n5ef6fdf32513aa7cd11f72be()[a]);
			Vertex3 c = new Vertex3(b.X, b.Y, -metrics.yrd());
			((Shape2)nodes.__ne7f6c011776e8db7cd330b54(nodes.__ne7f6c011776e8db7cd330b54() - 1)).__ne7f6c011776e8db7cd330b54(c);
		}
		base.VisitPath(A_0);
	}

	public override void VisitArc(ArcData A_0) {
		// For an aawj value of 30, (30 - 5) / 10 gives 2, plus 1 is 3, so the step is about 0.083;
		// a value of 100 gives 0.025, which is raised to 0.05.
		float a = (0.25f / (((int)((GeometryHelper.aawj(A_0.__n5ef6fdf32513aa7cd11f72be()) - 5) / 10)) + 1));
		if (a < 0.05f) {
			a = 0.05f;
		}
		// Starting b at 0.25 forces a point at c = 0; afterwards a point is forced each time b
		// reaches 0.25, even while d stays at or below 0.005.
		for (float b = 0.25f, c = 0; c <= 1; c = (c < 1 && c + a > 1) ? 1 : c + a) {
			double d = GeometryHelper.aawi(A_0.__n5ef6fdf32513aa7cd11f72be(), c);
			b += a;
			// The last step is clamped so c lands exactly on 1, so the c == 1 test always
			// emits the end point.
			if (d > 0.005 || b >= 0.25f || c == 1) {
				PointF e = GeometryHelper.aawj(A_0.__n5ef6fdf32513aa7cd11f72be(), c);
				Vertex3 p = new Vertex3(e.X, e.Y, -metrics.yrd());
				((Shape2)nodes.__ne7f6c011776e8db7cd330b54(nodes.__ne7f6c011776e8db7cd330b54() - 1)).__ne7f6c011776e8db7cd330b54(p);
				b = 0;
			}
		}
		base.VisitArc(A_0);
	}

	private GeometryHelper3 CreateFlatItem() {
		Transform3D a = Transform3D.__nd4735e3a265e16eee03f5971(metrics.yrf());
		return AddTransformedNode(a);
	}

	private GeometryHelper3 CreateViewItem() {
		Transform3D a = Transform3D.__n5feceb66ffc86f38d952786c(new Vertex3(metrics.yri(), metrics.yrg(), metrics.yrk()), metrics.yrh());
		return AddTransformedNode(a);
	}

	private GeometryHelper3 AddTransformedNode(Transform3D A_0) {
		// highlight is attached to the node that is also returned, after the node joins the
		// current item's list.
		TransformedNode a = new TransformedNode(A_0);
		nodes.__ne7f6c011776e8db7cd330b54(a);
		a.__nd4735e3a265e16eee03f5971().__n454f63ac30c8322997ef025e(highlight);
		return a.__nd4735e3a265e16eee03f5971();
	}
}
