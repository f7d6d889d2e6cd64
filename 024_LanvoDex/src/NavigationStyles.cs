/*
 * Exposes the navigation index and the four directional navigation targets of a scoped style. Each
 * getter asks the base class for its PropertyType together with that kind's Initial() value, then
 * unwraps the result to its IndexValue or NavTarget.
 */
using LanvoDex.General.Paper.Css.Model;

internal class NavigationStyles : StyleAccessorBase
{
	internal NavigationStyles(ScopedStyle style)
		: base(style)
	{
	}

	public NavIndexValue NavIndex
	{
		get
		{
			return GetProperty<NavIndexKind>(PropertyType.NavIndex, NavIndexKind.Initial()).Value.IndexValue;
		}
	}

	/// <summary>
	/// The up, left, down and right getters differ only in the property type and kind they read.
	/// </summary>
	public NavigationTargets.NavTarget NavUp
	{
		get
		{
			return GetProperty<NavUpKind>(PropertyType.NavUp, NavUpKind.Initial()).Value.NavTarget;
		}
	}

	public NavigationTargets.NavTarget NavLeft
	{
		get
		{
			return GetProperty<NavLeftKind>(PropertyType.NavLeft, NavLeftKind.Initial()).Value.NavTarget;
		}
	}

	public NavigationTargets.NavTarget NavDown
	{
		get
		{
			return GetProperty<NavDownKind>(PropertyType.NavDown, NavDownKind.Initial()).Value.NavTarget;
		}
	}

	public NavigationTargets.NavTarget NavRight
	{
		get
		{
			return GetProperty<NavRightKind>(PropertyType.NavRight, NavRightKind.Initial()).Value.NavTarget;
		}
	}
}
