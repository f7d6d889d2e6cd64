/*
 * Parses column-width into a single CssNumberValue, keeping only the first value that ValueReader
 * reads from the tokens. CreateInitial uses the auto value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class ColumnWidthProperty : PropertyBase<CssNumberValue>
{
    internal ColumnWidthProperty(CssToken item, IList<CssToken> items)
		: base(PropertyType.ColumnWidth, item, items)
	{
	}
	
	internal ColumnWidthProperty(CssNumberValue item)
		: base(PropertyType.ColumnWidth, item)
	{
	}
	
	ColumnWidthProperty()
	{
	}
	
	internal override CssNumberValue ParseValue(IList<CssToken> items)
	{
		// Validate runs before FirstValue is read, so a number is taken only from a token list
		// that has passed it.
		var expr = new ValueReader(GetOwner(), items);
		expr.Validate ();
		return new CssNumberValue(expr.FirstValue());
	}
	
	protected override PropertyBase<CssNumberValue> CreateDefault()
	{
		return new ColumnWidthProperty();
	}
	
	public static ColumnWidthProperty CreateInitial()
	{
		return new ColumnWidthProperty(CssNumberValue.CreateAuto());
	}
}
