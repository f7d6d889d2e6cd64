/*
 * Produces element groups by handing each requested size, plus the converted spec, to a fallback
 * layout engine created fresh for each call.
 */
using System.Drawing;

internal class CreateLayoutBuilder : BasicLayoutBuilder
{
	public CreateLayoutBuilder(Page2 page, Document document)
		: base(page, document)
	{
	}

	protected override ElementGroup2 __n5feceb66ffc86f38d952786c(SizeF size, LayoutSpec spec)
	{
		ILayoutEngine layout = new FallbackLayout(this.krk(), this.kri);
		return layout.kpq(size, spec.ajzn());
	}
}
