/*
 * Gives a view three resolved values through the base class's jiq lookup: a style set, a layout
 * set and a color.
 */
using System.Drawing;

internal class StyleProvider : ViewBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public StyleSet ResolveStyle()
	{
		return this.jiq<StyleKeys>(StyleKeys.wlz()).izh();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LayoutSet ResolveLayout()
	{
		return this.jiq<LayoutKeys>(LayoutKeys.umo()).izh();
	}

	internal StyleProvider(LayoutHost host) : base(host)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Color ResolveColor()
	{
		// The lookup key comes from jip().jin(). The same jip() result also goes to ColorResolver.
		ResourceItem resource = this.jiq<StyleKey>(StyleKey.__n6b86b273ff34fce19d6b804e(jip().jin())).izh();
		return new ColorResolver(resource.iyl(), jip()).lmc();
	}
}
