/// <summary>
/// Renders a shape into an element. When a parent cache item is set, the parent's content is drawn
/// into the same page object in coordinates relative to the shape. The nzd call at the start is
/// always paired with nze in the finally block, even when rendering throws.
/// </summary>
internal class ChildShapeRenderer : ShapeRendererBase
{
	private PageCacheItem parent;

	public PageCacheItem Parent()
	{
		return parent;
	}

	public void SetParent(PageCacheItem value)
	{
		parent = value;
	}

	public override IElement Render(RenderContext4 context)
	{
		context.aaed().nzd(__ne629fa6598d732768f7c726b());
		try
		{
			LayoutOptions a = ubf(context);
			PageObject b = __n4a44dc15364204a80fe80e90().uau(a);
			if (Parent() != null)
			{
				System.Drawing.RectangleF rectangleF = __ne629fa6598d732768f7c726b().amln();
				// The default area is the shape's own size at the origin.
				System.Drawing.RectangleF rectangleF2 = new System.Drawing.RectangleF(0f, 0f, rectangleF.Width, rectangleF.Height);
				System.Drawing.RectangleF rectangleF3 = Parent().aske().amln();
				if (!rectangleF3.IsEmpty)
				{
					// Non-empty parent bounds are offset by the shape's origin: a parent at
					// (30,40) and a shape at (10,10) give (20,30).
					rectangleF2 = new System.Drawing.RectangleF(rectangleF3.X - rectangleF.X, rectangleF3.Y - rectangleF.Y, rectangleF3.Width, rectangleF3.Height);
				}
				b.iho(Parent().aske(context, rectangleF2, a, true));
			}
			__n4b227777d4dd1fc61c6f884f(context.aaed(), b);
			return __ne7f6c011776e8db7cd330b54().nzg(b, context.aaec());
		}
		finally
		{
			context.aaed().nze();
		}
	}

	protected override bool IsSpecialAction()
	{
		int stringId = 1;
		return __n4a44dc15364204a80fe80e90().uat() == LanvoDex.Actions.PdfNamedAction.b("", stringId);
	}

	public ChildShapeRenderer()
	{
	}
}
