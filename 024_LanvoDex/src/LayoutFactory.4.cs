/*
 * Builds a layout by creating a LayoutEngineImpl from krs() and krq and passing it the size and
 * settings.akes().
 */
using System.Drawing;

internal class LayoutFactory : LayoutFactoryBase
{
	public LayoutFactory(LayoutContext2 context, LayoutOptions options)
		: base(context, options)
	{
	}

	protected override CategoryLabel CreateLayout(SizeF size, LayoutSettings settings)
	{
		LayoutEngine engine = new LayoutEngineImpl(krs(), krq);
		return engine.kpy(size, settings.akes());
	}
}
