/*
 * Stores the padding-top property as a ColumnWidthValue and declares no Parse of its own.
 * CreateNew returns a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


internal class PaddingTopProperty : CssProperty<ColumnWidthValue>
{
	internal PaddingTopProperty(ComponentValue2 item, IList<ComponentValue2> items) : base(PropertyType.PaddingTop, item, items)
	{
	}
	internal PaddingTopProperty(ColumnWidthValue value) : base(PropertyType.PaddingTop, value)
	{
	}
	private PaddingTopProperty()
	{
	}
	protected override CssProperty<ColumnWidthValue> CreateNew()
	{
		return new PaddingTopProperty();
	}
	public static PaddingTopProperty CreateDefault
	{
		get
		{
			// The default pairs the token from ComponentValue2.wiv() with zero in the Number unit,
			// not in a length unit.
			return new PaddingTopProperty(new ColumnWidthValue(ComponentValue2.wiv(), new CssAngle(0f, CssUnitType.Number)));
		}
	}
}
