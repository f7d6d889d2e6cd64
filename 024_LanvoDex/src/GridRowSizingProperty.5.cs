/*
 * Holds the grid-row-sizing property as a GridRowSizingValue. Compute builds a GridRowSizingParser
 * from the tokens, with ivs supplying the source, and wraps the acdt result.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridRowSizingProperty : CssProperty2<GridRowSizingValue>
{
	internal GridRowSizingProperty(CssValue source, IList<CssValue> values) : base(PropertyType.GridRowSizing, source, values)
	{
	}
	/// <summary>
	/// This constructor is private, so outside the class a ready value is wrapped only through
	/// InitialValue; parsed instances come from the token constructor.
	/// </summary>
	private GridRowSizingProperty(GridRowSizingValue value) : base(PropertyType.GridRowSizing, value)
	{
	}
	private GridRowSizingProperty()
	{
	}
	internal override GridRowSizingValue Compute(IList<CssValue> values)
	{
		GridRowSizingParser parser = new GridRowSizingParser(ivs(), values);
		return new GridRowSizingValue(parser.acdt());
	}
	protected override CssProperty2<GridRowSizingValue> Create()
	{
		return new GridRowSizingProperty();
	}
	/// <summary>
	/// Built fresh on each call, with CssValue.xou() as the source and GridRowSizingDefault.ajiy()
	/// as the sizing content.
	/// </summary>
	internal static GridRowSizingProperty InitialValue()
	{
		return new GridRowSizingProperty(new GridRowSizingValue(CssValue.xou(), GridRowSizingDefault.ajiy()));
	}
}
