/*
 * Holds a column-fill enum value for a property, built from parsed terms or directly from the
 * enum. CreateBalance and CreateNew give preset and blank instances.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnFillProperty : EnumProperty<ColumnFill>
{
	internal ColumnFillProperty(CssTerm a, IList<CssTerm> b) :
		base(PropertyType.ColumnFill, a, b)
	{
	}

	internal ColumnFillProperty(ColumnFill a) :
		base(PropertyType.ColumnFill, a)
	{
	}

	private ColumnFillProperty()
	{
	}

	protected override PropertyBase<EnumValue<ColumnFill>> CreateNew()
	{
		return new ColumnFillProperty();
	}

	public static ColumnFillProperty CreateBalance()
	{
		return new ColumnFillProperty(ColumnFill.Balance);
	}
}
