/*
 * Draws a chart content element onto a drawing context and, when a target pipeline is set, adds
 * that target's output to the same node. The element's own value is pushed on the context's aawb()
 * stack for the whole render, and the finally block pops it again even when drawing throws.
 */
using LanvoDex.General.Paper.Dom;

internal class ContentElement : ChartElementBase2
{
	private RenderPipeline target;

	public RenderPipeline GetTarget()
	{
		return target;
	}

	public void SetTarget(RenderPipeline A_0)
	{
		target = A_0;
	}

	public override ChartElement RenderTo(DrawingContext A_0)
	{
		A_0.aawb().oqi(__ne629fa6598d732768f7c726b());
		try
		{
			ShapeLayout2 layout = utb(A_0);
			LayoutNode node = Canvas().usq((GraphicsContext)layout);
			if (GetTarget() != null)
			{
				// Coordinates passed to the target are relative to this element: by default the
				// full element size at the origin. An element at (50,20) with a target at (60,30)
				// gives a target origin of (10,10).
				System.Drawing.RectangleF rectangleF = __ne629fa6598d732768f7c726b().andj();
				System.Drawing.RectangleF rectangleF2 = new System.Drawing.RectangleF(0f, 0f, rectangleF.Width, rectangleF.Height);
				System.Drawing.RectangleF rectangleF3 = GetTarget().State().andj();
				if (!rectangleF3.IsEmpty)
				{
					rectangleF2 = new System.Drawing.RectangleF(rectangleF3.X - rectangleF.X, rectangleF3.Y - rectangleF.Y, rectangleF3.Width, rectangleF3.Height);
				}
				node.__n454f63ac30c8322997ef025e(GetTarget().Render(A_0, rectangleF2, layout, true));
			}
			__ne7f6c011776e8db7cd330b54(A_0.aawb(), node);
			return __n2c624232cdd221771294dfbb().oql(node, A_0.aawa());
		}
		finally
		{
			A_0.aawb().oqj();
		}
	}

	protected override bool HasNamedAction()
	{
		return Canvas().usq() == LanvoDex.Actions.PdfNamedAction.b("", 10);
	}
}
