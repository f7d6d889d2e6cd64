/*
 * Reads overflow settings from a scoped style: horizontal and vertical overflow are unwrapped to
 * their Overflow Kind, while the overflow style value is returned whole; each lookup passes its
 * kind's Initial() value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class OverflowStyles : StyleAccessorBase
{
	internal OverflowStyles(ScopedStyle style)
		: base(style)
	{
	}

	public Overflow OverflowX
	{
		get
		{
			return GetProperty<OverflowXKind>(PropertyType.OverflowX, OverflowXKind.Initial()).Value.Kind;
		}
	}

	public Overflow OverflowY
	{
		get
		{
			return GetProperty<OverflowYKind>(PropertyType.OverflowY, OverflowYKind.Initial()).Value.Kind;
		}
	}

	public OverflowStyleValue OverflowStyle
	{
		get
		{
			return GetProperty<OverflowStyleKind>(PropertyType.OverflowStyle, OverflowStyleKind.Initial()).Value;
		}
	}
}
