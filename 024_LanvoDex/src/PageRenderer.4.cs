/*
 * Builds a page's content tree in a LayoutElement2 while tracking clip and graphics state.
 * AddContent wraps each node in a clip group taken from the TransformHolder, then in a group
 * carrying the current state's transform. Clip calls transform a region by the state and hand it
 * to the holder. Push/Save and Restore/Pop store and bring back the holder and state references
 * through StackEntry objects keyed by id. GetPageTransform then sets a scale and offset on the
 * finished content.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PageRenderer
{
	private readonly ActionCollector _collector;
	internal readonly SizeF pageSize;
	private readonly ElementStack _elementStack;
	private TransformHolder _transformHolder;
	private GraphicsState3 _state;
	private LayoutElement2 _content;

	public PageRenderer(ActionCollector collector, SizeF size)
	{
		_elementStack = new ElementStack();
		_collector = collector;
		pageSize = size;
		_state = new GraphicsState3();
		_transformHolder = new TransformHolder(collector.ahgm().aivm());
		// When abhe(background, abha) is true, no background shape is added.
		InitializeContent(ArgbColor.abha);
	}

	public SizeF PageSize()
	{
		return pageSize;
	}

	public GraphicsState3 CurrentState()
	{
		return _state;
	}

	public LayoutElement2 GetPageTransform()
	{
		RectangleF bounds = _collector.ahgm().aivm();
		// Example: bounds 200 wide on a page 100 wide give scaleX 0.5. The negated bounds origin
		// is then prepended as an offset.
		float scaleX = pageSize.Width / bounds.Width;
		float scaleY = pageSize.Height / bounds.Height;
		_content.SetParentElement(new TransformMatrix2(scaleX, 0f, 0f, scaleY, 0f, 0f));
		_content.Page().alhe(-bounds.X, -bounds.Y, MatrixOrder.Prepend);
		_content.SetElementStyle(LineShape.__n1253e9373e781b7500266caa(bounds));
		return _content;
	}

	public void SetRotation(ArgbColor background)
	{
		InitializeContent(background);
	}

	private void InitializeContent(ArgbColor background)
	{
		// A new element replaces the old one, so SetRotation discards everything added before it.
		_content = new LayoutElement2();
		if (ArgbColor.abhe(background, ArgbColor.abha))
		{
			return;
		}
		PageInfo page = _collector.ahgm();
		RectangleF bounds = page.aivm();
		LineShape shape = LineShape.__n1253e9373e781b7500266caa(bounds);
		shape.izr(new ChildInfo(background));
		_content.Add3(shape);
	}

	public void Finish()
	{
		_transformHolder.yui();
	}

	public void ClipToRect(RectangleF rect, CombineMode mode)
	{
		ApplyClip(new Region(rect), mode);
	}

	public void ClipToPath(int index, CombineMode mode)
	{
		// An index with no stored shape leaves the clip unchanged.
		LineShape shape = (LineShape)_collector.ahgt().atba(index);
		if (shape == null)
		{
			return;
		}
		PathBuilder4 builder = new PathBuilder4();
		shape.Accept(builder);
		GraphicsPath path = builder.atbv();
		float m11 = _state.ytu().algx();
		float m12 = _state.ytu().algy();
		float m21 = _state.ytu().algz();
		float m22 = _state.ytu().alha();
		Matrix rotation = new Matrix();
		PointF center = new PointF(pageSize.Width / 2f, pageSize.Height / 2f);
		// Only exact quarter-turn matrices are matched, and they rotate about the page centre. Any
		// other matrix leaves rotation as the identity that a new Matrix starts with.
		if (m11 == 0f && m12 == 1f && m21 == -1f && m22 == 0f)
		{
			rotation.RotateAt(90f, center);
		}
		if (m11 == 0f && m12 == -1f && m21 == 1f && m22 == 0f)
		{
			rotation.RotateAt(270f, center);
		}
		path.Transform(rotation);
		ApplyClip(new Region(builder.atbv()), mode);
		path.Dispose();
		rotation.Dispose();
	}

	public void ClipToRegion(int index, CombineMode mode)
	{
		Region region = (Region)_collector.ahgt().atba(index);
		if (region == null)
		{
			return;
		}
		// Cloning keeps the stored region untouched when ApplyClip transforms it.
		ApplyClip(region.Clone(), mode);
	}

	private void ApplyClip(Region region, CombineMode mode)
	{
		region.Transform(GeometryHelper.wub(CurrentState().yts()));
		_transformHolder.yuj(region, mode);
	}

	public void TransformSize(SizeF size)
	{
		PointF point = CurrentState().yts().alhe(new PointF(size.Width, size.Height));
		_transformHolder.yuj(new SizeF(point.X, point.Y));
	}

	public void AddContent(TreeNode node)
	{
		if (node == null)
		{
			return;
		}
		// The clip group is outermost, so the clip applies to the node after the state transform
		// has placed it.
		LayoutElement2 clipGroup = new LayoutElement2();
		clipGroup.SetClipRegion(_transformHolder.upi());
		LayoutElement2 transformGroup = new LayoutElement2();
		transformGroup.SetParentElement(_state.yts().alho());
		transformGroup.Add3(node);
		clipGroup.Add3(transformGroup);
		_content.Add3(clipGroup);
	}

	public void AddMatrix(LayoutElement2 element)
	{
		if (element == null)
		{
			return;
		}
		_content.Add3(element);
	}

	public void PushState(int id)
	{
		StackEntry entry = CreateEntry(id);
		_elementStack.Push(entry);
	}

	public void RestoreState(int id)
	{
		// PopTo returns null when no entry matches, and the current holder and state are then
		// kept.
		StackEntry entry = _elementStack.PopTo(id);
		if (entry != null)
		{
			ApplyEntry(entry);
		}
	}

	public void SaveState(int id)
	{
		StackEntry entry = CreateEntry(id);
		_elementStack.Push(entry);
	}

	public void ClipToRectangles(RectangleF first, RectangleF second, int id)
	{
		StackEntry entry = CreateEntry(id);
		_elementStack.Push(entry);
	}

	public void PopState(int id)
	{
		StackEntry entry = _elementStack.PopTo(id);
		if (entry != null)
		{
			ApplyEntry(entry);
		}
	}

	private StackEntry CreateEntry(int id)
	{
		return new StackEntry(_transformHolder, _state, id);
	}

	private void ApplyEntry(StackEntry entry)
	{
		// Puts back the references captured by CreateEntry, undoing any later reassignment of
		// these fields.
		_transformHolder = entry.roy();
		_state = entry.rox();
	}
}
