/*
 * Pitch-range property with no parse override of its own, so the base class turns tokens into a
 * ColumnWidthValue. Its initial value is the number 50 held as a CssAngle with unit Number.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class PitchRangeProperty : CssProperty<ColumnWidthValue>
{
	internal PitchRangeProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.PitchRange, nameToken, valueTokens)
	{
	}

	private PitchRangeProperty()
	{
	}

	internal PitchRangeProperty(ColumnWidthValue value)
		: base(PropertyType.PitchRange, value)
	{
	}

	protected override CssProperty<ColumnWidthValue> __n5feceb66ffc86f38d952786c()
	{
		return new PitchRangeProperty();
	}

	public static PitchRangeProperty CreateInitial()
	{
		// The unit is Number, so 50 is a plain count, not degrees.
		return new PitchRangeProperty(new ColumnWidthValue(ComponentValue2.wiv(), new CssAngle(50f, CssUnitType.Number)));
	}
}
