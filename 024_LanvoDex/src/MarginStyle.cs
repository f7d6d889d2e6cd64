/// <summary>
/// Reads a positioned element's four margin sides, each through the base class's typed property
/// lookup with a side-specific default, returning that property's CSS value.
/// </summary>
internal class MarginStyle : CssStyleBase
{
	internal MarginStyle(PositionElement element) : base(element)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual CssValue MarginTop()
	{
		// CreateDefault runs on every call, even when the property is already set, because C#
		// evaluates arguments before GetProperty runs.
		return this.GetProperty<MarginTopValue>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginTop, 
			MarginTopValue.CreateDefault()).Value();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual CssValue MarginRight()
	{
		return this.GetProperty<MarginRightValue>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginRight, 
			MarginRightValue.CreateDefault()).Value();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual CssValue MarginBottom()
	{
		return this.GetProperty<MarginBottomValue>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom, 
			MarginBottomValue.CreateDefault()).Value();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual CssValue MarginLeft()
	{
		// The type argument, property type and default must all name the same side.
		return this.GetProperty<MarginLeftValue>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, 
			MarginLeftValue.CreateDefault()).Value();
	}
}
