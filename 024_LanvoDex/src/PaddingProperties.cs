/*
 * Reads the four padding sides from the CSS context passed to the constructor; each getter looks
 * up its own PropertyType through GetProperty, passing a new instance of that side's value type
 * from Create(), then converts the computed value to a LengthValue.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingProperties : ComputedPropertyBase
{
	internal PaddingProperties(CssContext2 A_0)
		: base(A_0)
	{
	}

	[SpecialName]
	public LengthValue TopPadding()
	{
		// Create() runs on every call, before GetProperty is entered, whatever value is already
		// stored for the property.
		return this.GetProperty<TopPaddingValue>(PropertyType.PaddingTop, TopPaddingValue.Create()).GetComputedValue().ToLength();
	}

	[SpecialName]
	public LengthValue RightPadding()
	{
		return this.GetProperty<RightPaddingValue>(PropertyType.PaddingRight, RightPaddingValue.Create()).GetComputedValue().ToLength();
	}

	[SpecialName]
	public LengthValue BottomPadding()
	{
		return this.GetProperty<BottomPaddingValue>(PropertyType.PaddingBottom, BottomPaddingValue.Create()).GetComputedValue().ToLength();
	}

	[SpecialName]
	public LengthValue LeftPadding()
	{
		return this.GetProperty<LeftPaddingValue>(PropertyType.PaddingLeft, LeftPaddingValue.Create()).GetComputedValue().ToLength();
	}
}
