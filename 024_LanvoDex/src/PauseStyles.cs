/*
 * Returns the pause values after and before content from a scoped style, each fetched by property
 * type with its kind's Initial() value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class PauseStyles : StyleAccessorBase
{
	internal PauseStyles(ScopedStyle style)
		: base(style)
	{
	}

	public PauseValue RestAfter
	{
		get
		{
			return GetProperty<RestAfterKind>(PropertyType.RestAfter, RestAfterKind.Initial()).Value;
		}
	}

	public PauseValue RestBefore
	{
		get
		{
			return GetProperty<RestBeforeKind>(PropertyType.RestBefore, RestBeforeKind.Initial()).Value;
		}
	}
}
