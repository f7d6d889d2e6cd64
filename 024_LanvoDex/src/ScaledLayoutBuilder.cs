/*
 * Layout builder that hands the size and options to a DefaultLayoutEngine built from inherited
 * state.
 */
using System.Drawing;
using System.Drawing.Text;

internal class ScaledLayoutBuilder : LayoutBuilderBase
{
	public ScaledLayoutBuilder(LayoutContext context, LayoutSettings settings)
		: base(context, settings)
	{
	}

	protected override LayoutResult CreateLayout(SizeF size, LayoutOptions options)
	{
		LayoutEngine layoutEngine = new DefaultLayoutEngine(kre(), krc);
		// The layout is produced from ajzg() of the options, not from the options object itself.
		return layoutEngine.kpk(size, options.ajzg());
	}
}
