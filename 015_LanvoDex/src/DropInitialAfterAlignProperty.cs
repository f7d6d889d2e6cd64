/// <summary>
/// Holds drop-initial-after-align under PropertyType.DropInitialAfterAlign, using the same
/// AlignmentBaseline enum and struct-value base as alignment-baseline.
/// </summary>
internal class DropInitialAfterAlignProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>
{
	internal DropInitialAfterAlignProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAlign, name, values)
	{
	}

	internal DropInitialAfterAlignProperty(LanvoDex.General.Paper.Css.Model.AlignmentBaseline value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAlign, value)
	{
	}

	private DropInitialAfterAlignProperty()
	{
	}

	/// <summary>
	/// Supplies the base a blank instance of this subclass through the private constructor.
	/// </summary>
	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>> CreateInstance()
	{
		return new DropInitialAfterAlignProperty();
	}

	/// <summary>
	/// Each call returns a new instance set to AlignmentBaseline.Baseline.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static DropInitialAfterAlignProperty CreateBaseline()
	{
		return new DropInitialAfterAlignProperty(LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline);
	}
}
