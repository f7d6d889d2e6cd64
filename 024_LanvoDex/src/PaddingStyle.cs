/// <summary>
/// Provides one accessor for each padding side. Each accessor passes the matching PropertyType and
/// a newly built value of that side's own property class to the generic ᜀ. It then calls Header()
/// and ᜅ() on the result to get an sprể.
/// </summary>
internal class PaddingStyle : StyleBase
{
	internal PaddingStyle(StyleContext context)
		: base(context)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprể PaddingTop()
	{
		return this.ᜀ<sprὗ>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingTop, sprὗ.ᜁ()).Header().ᜅ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprể PaddingRight()
	{
		return this.ᜀ<spr᪳>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingRight, spr᪳.ᜁ()).Header().ᜅ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprể PaddingBottom()
	{
		// Unlike the other three sides, the value passed here comes from Initial() rather than
		// ᜁ().
		return this.ᜀ<PaddingBottomProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingBottom, PaddingBottomProperty.Initial()).Header().ᜅ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprể PaddingLeft()
	{
		return this.ᜀ<sprᩥ>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingLeft, sprᩥ.ᜁ()).Header().ᜅ();
	}
}
