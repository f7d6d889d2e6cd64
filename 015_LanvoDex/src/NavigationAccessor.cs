/*
 * Reads the computed nav-index and the four directional navigation properties for a style context.
 * Each getter calls ivd with its PropertyType and a default instance, unwraps the result with ilo,
 * and converts it with imx for the index or npl for a direction.
 */
using LanvoDex.General.Paper.Css.Model;

class NavigationAccessor : ComputedStyleAccessor
{
	internal NavigationAccessor(StyleContext context)
		: base(context)
	{
	}

	public CssLength NavIndex
	{
		get
		{
			return this.ivd<NavIndexProperty>(PropertyType.NavIndex, NavIndexProperty.CreateDefault()).ilo().imx();
		}
	}

	public NavDirection.dr NavUp
	{
		get
		{
			return this.ivd<NavUpProperty>(PropertyType.NavUp, NavUpProperty.CreateDefault()).ilo().npl();
		}
	}

	public NavDirection.dr NavLeft
	{
		get
		{
			return this.ivd<NavLeftProperty>(PropertyType.NavLeft, NavLeftProperty.Initial).ilo().npl();
		}
	}

	public NavDirection.dr NavDown
	{
		get
		{
			return this.ivd<NavDownProperty>(PropertyType.NavDown, NavDownProperty.CreateInitial()).ilo().npl();
		}
	}

	public NavDirection.dr NavRight
	{
		get
		{
			return this.ivd<NavRightType>(PropertyType.NavRight, NavRightType.abro()).ilo().npl();
		}
	}
}
