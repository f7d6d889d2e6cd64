/// <summary>
/// Represents the alignment-baseline property on the shared struct-value base. It passes
/// PropertyType.AlignmentBaseline to the base along with either raw name and value tokens or a
/// ready enum value.
/// </summary>
internal class AlignmentBaselineProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>
{
	internal AlignmentBaselineProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AlignmentBaseline, name, values)
	{
	}

	internal AlignmentBaselineProperty(LanvoDex.General.Paper.Css.Model.AlignmentBaseline value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AlignmentBaseline, value)
	{
	}

	private AlignmentBaselineProperty()
	{
	}

	/// <summary>
	/// Hands the base class a blank instance of this subclass, built with the private parameterless
	/// constructor.
	/// </summary>
	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>> CreateInstance()
	{
		return new AlignmentBaselineProperty();
	}

	/// <summary>
	/// Each call returns a new instance set to AlignmentBaseline.Baseline.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static AlignmentBaselineProperty CreateBaseline()
	{
		return new AlignmentBaselineProperty(LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline);
	}
}
