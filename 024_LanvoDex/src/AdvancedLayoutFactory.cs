/*
 * Produces the layout element for a requested size by handing the work to a ParagraphLayoutEngine
 * built from state held by the base builder.
 */
using System.Drawing;

internal class AdvancedLayoutFactory : LayoutBaseBuilder
{
	public AdvancedLayoutFactory(LayoutContext context, LayoutOptions options) : base(context, options)
	{
	}

	protected override LabelElement CreateLayout(SizeF size, RenderContext2 renderContext)
	{
		LayoutEngine engine = new ParagraphLayoutEngine(this.lcl(), this.lcj);
		return engine.lar(size, renderContext.aney());
	}
}
