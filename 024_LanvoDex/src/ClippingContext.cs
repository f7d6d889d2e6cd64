/*
 * Builds a tree of drawing nodes for one page, rooted at ybp, and tracks the current clip in ybn
 * and the view matrices in viewState. Clip calls map their region into view space with the ybg
 * matrix before handing it to ybn. AddGeometry wraps each element in the current clip and view
 * transform. Push and store calls snapshot ybn and viewState under an id, and pop calls put back
 * the snapshot that stateStack returns for that id.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ClippingContext
{
	private readonly RenderContext4 context;

	internal readonly SizeF size;

	private readonly spr1714 stateStack;

	private spr1579 viewState;

	public ClippingContext(RenderContext4 renderContext, SizeF targetSize)
	{
		stateStack = new spr1714();
		context = renderContext;
		size = targetSize;
		viewState = new spr1579();
		ybn = new spr4821(renderContext.agof().aidf());
		// Passing ArgbColor.aaoo means the check in ResetRoot adds no background node.
		ResetRoot(ArgbColor.aaoo);
	}

	public SizeF GetSize()
	{
		return size;
	}

	public spr1579 GetViewState()
	{
		return viewState;
	}

	public GraphicItemNode BuildTransform()
	{
		RectangleF bounds = context.agof().aidf();
		// Each axis gets its own scale, so the aspect ratio can change: target 200x100 over bounds
		// 400x400 gives 0.5 across and 0.25 down.
		float scaleX = size.Width / bounds.Width;
		float scaleY = size.Height / bounds.Height;
		ybp.ahyq(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
		// Combined in Prepend order, the negated bounds origin acts before the scale.
		ybp.Transform().akov(0f - bounds.X, 0f - bounds.Y, MatrixOrder.Prepend);
		ybp.ahyq(ActionSource.ihs(bounds));
		return ybp;
	}

	public void SetMode(ArgbColor color)
	{
		ResetRoot(color);
	}

	private void ResetRoot(ArgbColor color)
	{
		// Any nodes added before this call are dropped with the old root.
		ybp = new GraphicItemNode();
		if (!ArgbColor.aaor(color, ArgbColor.aaoo))
		{
			PageContext2 pageContext = context.agof();
			RectangleF bounds = pageContext.aidf();
			ActionSource background = ActionSource.ihs(bounds);
			background.ihq(new ColorFill(color));
			ybp.ihh(background);
		}
	}

	public void ResetClip()
	{
		ybn.ybw();
	}

	public void ClipToRectangle(RectangleF rectangle, CombineMode mode)
	{
		ApplyClip(new Region(rectangle), mode);
	}

	public void ClipToItem(int index, CombineMode mode)
	{
		ActionSource source = (ActionSource)context.agom().asii(index);
		if (source != null)
		{
			spr5294 pathBuilder = new spr5294();
			source.__n454f63ac30c8322997ef025e(pathBuilder);
			GraphicsPath path = pathBuilder.asjd();
			float m11 = viewState.ybi().akoo();
			float m12 = viewState.ybi().akop();
			float m21 = viewState.ybi().akoq();
			float m22 = viewState.ybi().akor();
			Matrix matrix = new Matrix();
			PointF center = new PointF(size.Width / 2f, size.Height / 2f);
			// Only these two exact quarter-turn matrices cause a rotation about the target's
			// centre; any other matrix leaves the identity.
			if (m11 == 0f && m12 == 1f && m21 == -1f && m22 == 0f)
			{
				matrix.RotateAt(90f, center);
			}
			else if (m11 == 0f && m12 == -1f && m21 == 1f && m22 == 0f)
			{
				matrix.RotateAt(270f, center);
			}
			path.Transform(matrix);
			ApplyClip(new Region(pathBuilder.asjd()), mode);
			path.Dispose();
			matrix.Dispose();
		}
	}

	public void ClipToRegion(int index, CombineMode mode)
	{
		Region region = (Region)context.agom().asii(index);
		if (region != null)
		{
			// Region.Transform changes a region in place, so the clone keeps the stored region
			// unchanged.
			ApplyClip(region.Clone(), mode);
		}
	}

	private void ApplyClip(Region region, CombineMode mode)
	{
		// Clip regions arrive in item coordinates and are mapped into view space here.
		region.Transform(MatrixFormatter.ToMatrix(GetViewState().ybg()));
		ybn.ybx(region, mode);
	}

	public void ClipToSize(SizeF clipSize)
	{
		// Only the corner point (Width, Height) goes through the matrix, and its coordinates
		// become the new clip size.
		PointF pointF = GetViewState().ybg().akov(new PointF(clipSize.Width, clipSize.Height));
		ybn.ybx(new SizeF(pointF.X, pointF.Y));
	}

	public void AddGeometry(ChartElement element)
	{
		if (element == null)
		{
			return;
		}
		// The outer node carries the current clip and the inner node the view transform, so the
		// element is transformed and then clipped.
		GraphicItemNode outer = new GraphicItemNode();
		outer.ahyq(ybn.twv());
		GraphicItemNode inner = new GraphicItemNode();
		inner.ahyq(viewState.ybg().akpf());
		inner.ihh(element);
		outer.ihh(inner);
		ybp.ihh(outer);
	}

	public void AddTransform(GraphicItemNode node)
	{
		if (node == null)
		{
			return;
		}
		ybp.ihh(node);
	}

	public void PushState(int id)
	{
		spr2524 value = CreateState(id);
		stateStack.nxy(value);
	}

	public void PopClip(int id)
	{
		// When stateStack returns null for this id, the current clip and view state stay as they
		// are.
		spr2524 state = stateStack.nxy(id);
		if (state != null)
		{
			RestoreState(state);
		}
	}

	public void StoreState(int id)
	{
		spr2524 value = CreateState(id);
		stateStack.nxy(value);
	}

	public void PushStateWithBounds(RectangleF bounds, RectangleF clipBounds, int id)
	{
		spr2524 value = CreateState(id);
		stateStack.nxy(value);
	}

	public void PopState(int id)
	{
		spr2524 state = stateStack.nxy(id);
		if (state != null)
		{
			RestoreState(state);
		}
	}

	/// <summary>
	/// The snapshot holds the current ybn and viewState references together with the id.
	/// </summary>
	private spr2524 CreateState(int id)
	{
		return new spr2524(ybn, viewState, id);
	}

	private void RestoreState(spr2524 state)
	{
		ybn = state.qwl();
		viewState = state.qwk();
	}
}
