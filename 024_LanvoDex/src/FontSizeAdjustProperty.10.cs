/*
 * Holds the font-size-adjust property but stores it as a GridRowSizingValue. Compute runs the
 * tokens through GridRowSizingParser, using the source from ivs, and wraps the acdt result, the
 * same steps GridRowSizingProperty takes.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeAdjustProperty : CssProperty2<GridRowSizingValue>
{
	internal FontSizeAdjustProperty(CssValue source, IList<CssValue> values) : base(PropertyType.FontSizeAdjust, source, values)
	{
	}
	internal FontSizeAdjustProperty(GridRowSizingValue value) : base(PropertyType.FontSizeAdjust, value)
	{
	}
	private FontSizeAdjustProperty()
	{
	}
	internal override GridRowSizingValue Compute(IList<CssValue> values)
	{
		GridRowSizingParser parser = new GridRowSizingParser(ivs(), values);
		return new GridRowSizingValue(parser.acdt());
	}
	protected override CssProperty2<GridRowSizingValue> Create()
	{
		return new FontSizeAdjustProperty();
	}
	/// <summary>
	/// Unlike GridRowSizingProperty, the value constructor here is internal, and the initial value
	/// comes from GridRowSizingValue.ixl().
	/// </summary>
	public static FontSizeAdjustProperty InitialValue()
	{
		return new FontSizeAdjustProperty(GridRowSizingValue.ixl());
	}
}
