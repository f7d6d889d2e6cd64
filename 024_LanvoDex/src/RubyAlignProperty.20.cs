/// <summary>
/// Represents the ruby-align CSS property as an enum-valued property, built either from parsed
/// nodes or from a RubyAlign value, with a factory for Auto.
/// </summary>
internal class RubyAlignProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.RubyAlign> {
	internal RubyAlignProperty (CssNode node, System.Collections.Generic.IList<CssNode> nodes) : base (LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign, node, nodes)
	{
	}
	
	internal RubyAlignProperty (LanvoDex.General.Paper.Css.Model.RubyAlign value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign, value)
	{
	}
	
	private RubyAlignProperty ()
	{
	}
	
	/// <summary>
	/// Hands base-class code a blank object of this concrete type via the private constructor.
	/// </summary>
	protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.RubyAlign>> CreateInstance ()
	{
		return new RubyAlignProperty ();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public static RubyAlignProperty CreateAuto ()
	{
		// Uses the value constructor, so no parsed nodes are involved.
		return new RubyAlignProperty (LanvoDex.General.Paper.Css.Model.RubyAlign.Auto);
	}
}
