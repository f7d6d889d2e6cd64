/*
 * Exposes border-related style values for the current style context. Each side accessor wraps
 * Source() in a new BorderSide tagged with that side, and Outline and Spacing wrap Source() the
 * same way. Collapse mode and border style are read through typed property providers.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BorderProperties2 : StyleRuleBase
{
	internal BorderProperties2(StyleContext context)
		:base(context)
	{
	}

	public BorderSide LeftBorder()
	{
		// A new BorderSide is built on every call, so nothing is cached between calls.
		return new BorderSide(Source(), BorderSide.ElementType.Left);
	}

	public BorderSide RightBorder()
	{
		return new BorderSide(Source(), BorderSide.ElementType.Right);
	}

	public BorderSide TopBorder()
	{
		return new BorderSide(Source(), BorderSide.ElementType.Top);
	}

	public BorderSide BottomBorder()
	{
		return new BorderSide(Source(), BorderSide.ElementType.Bottom);
	}

	public BorderCollapse CollapseMode()
	{
		// The collapse provider's value passes through jsd() and then jsh() to reach
		// BorderCollapse.
		return this.GetProperty<CollapseProvider>(CollapseProvider.pey()).jsd().jsh();
	}

	public BorderValue BorderStyle()
	{
		return this.GetProperty<BorderProvider>(BorderProvider.jty()).jsd();
	}

	public WidthValue Outline()
	{
		return new WidthValue(Source());
	}

	public SpacingValue Spacing()
	{
		return new SpacingValue(Source());
	}
}
