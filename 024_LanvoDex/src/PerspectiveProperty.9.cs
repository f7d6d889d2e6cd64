/*
 * Defines the perspective property, whose value type is GridRowSizingValue. It can be built from
 * parsed values or from a given value, and its default is GridRowSizingValue.ixl().
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class PerspectiveProperty : CssProperty2<GridRowSizingValue>
{
	internal PerspectiveProperty(CssValue value, System.Collections.Generic.IList<CssValue> values)
		: base(PropertyType.Perspective, value, values) { }

	internal PerspectiveProperty(GridRowSizingValue value) : base(PropertyType.Perspective, value) { }

	private PerspectiveProperty() { }

	/// <summary>
	/// Compute parses the value list with a GridRowSizingParser seeded from ivs(), then wraps the
	/// parser's result in a new GridRowSizingValue.
	/// </summary>
	internal override GridRowSizingValue Compute(System.Collections.Generic.IList<CssValue> values) => new GridRowSizingValue(new GridRowSizingParser(ivs(), values).acdt());

	protected override CssProperty2<GridRowSizingValue> CreateInstance() => new PerspectiveProperty();

	[SpecialName]
	public static PerspectiveProperty CreateDefault() => new PerspectiveProperty(GridRowSizingValue.ixl());
}
