/*
 * A CSS property that carries one AlignmentBaseline value, built from parsed tokens, from a given
 * value, or blank.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AlignmentBaselineProperty : PropertyBase<AlignmentBaseline>
{
	/// <summary>
	/// A new instance is built on each access, so callers never share one.
	/// </summary>
	public static AlignmentBaselineProperty CreateBaseline
	{
		get { return new AlignmentBaselineProperty(AlignmentBaseline.Baseline); }
	}

	/// <summary>
	/// Yields an instance from the private constructor, which sets neither a property type nor a
	/// value.
	/// </summary>
	protected override TypedProperty<CssTypedValue<AlignmentBaseline>> CreateValue()
	{
		return new AlignmentBaselineProperty();
	}

	private AlignmentBaselineProperty()
	{
	}

	internal AlignmentBaselineProperty(TokenReader token, IList<TokenReader> values) : base(PropertyType.AlignmentBaseline, token, values)
	{
	}

	internal AlignmentBaselineProperty(AlignmentBaseline value) : base(PropertyType.AlignmentBaseline, value)
	{
	}
}
