/*
 * Horizontal overflow CSS property over the Overflow enum; parsing comes from EnumProperty, and
 * the initial value is Visible.
 */
using LanvoDex.General.Paper.Css.Model;

class OverflowXProperty2 : EnumProperty<Overflow>
{
	internal OverflowXProperty2(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
		: base(PropertyType.OverflowX, token, tokens)
	{
	}

	internal OverflowXProperty2(Overflow value)
		: base(PropertyType.OverflowX, value)
	{
	}

	private OverflowXProperty2()
	{
	}

	/// <summary>
	/// Gives the base class a fresh, empty instance of this exact type.
	/// </summary>
	protected override TypedStyleProperty<EnumPropertyValue<Overflow>> CreateInstance()
	{
		return new OverflowXProperty2();
	}

	public static OverflowXProperty2 Initial
	{
		get
		{
			return new OverflowXProperty2(Overflow.Visible);
		}
	}
}
