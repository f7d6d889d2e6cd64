/// <summary>
/// Exposes border settings over the style context passed to the base class, creating a new object
/// on each call and keeping no state of its own. The four side accessors wrap ᜉ() in a new sprᶿ.
/// CollapseMode and Spacing go through the generic ᜀ call and then Header().
/// </summary>
internal class BorderStyle2 : StyleBase
{
	internal BorderStyle2(StyleContext context)
		: base(context)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᶿ LeftBorder()
	{
		// Only the ElementType argument differs among the four side accessors.
		return new sprᶿ(ᜉ(), sprᶿ.ElementType.Left);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᶿ RightBorder()
	{
		return new sprᶿ(ᜉ(), sprᶿ.ElementType.Right);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᶿ TopBorder()
	{
		return new sprᶿ(ᜉ(), sprᶿ.ElementType.Top);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᶿ BottomBorder()
	{
		return new sprᶿ(ᜉ(), sprᶿ.ElementType.Bottom);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Css.Model.BorderCollapse CollapseMode()
	{
		// A new BorderCollapseProperty.CreateSeparate() value is built on every call and passed to
		// ᜀ.
		return this.ᜀ<BorderCollapseProperty>(BorderCollapseProperty.CreateSeparate()).Header().ᜁ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᷣ Spacing()
	{
		return this.ᜀ<hp>(hp.ᜁ()).Header();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BorderRadiusStyle Box()
	{
		return new BorderRadiusStyle(ᜉ());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BorderImageProperties Shape()
	{
		return new BorderImageProperties(ᜉ());
	}
}
