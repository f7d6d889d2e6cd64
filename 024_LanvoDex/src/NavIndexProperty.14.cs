/*
 * Nav-index property whose value wraps the first token read from the value tokens and must be
 * greater than zero, so 0 or any negative number throws CssParseException. CreateInitial builds
 * its value from ComponentValue2.wiv() and CssLength.ahhg(), and its constructor is private.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class NavIndexProperty : CssProperty<ColumnWidthValue>
{
	internal NavIndexProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.NavIndex, nameToken, valueTokens)
	{
	}

	private NavIndexProperty(ColumnWidthValue value)
		: base(PropertyType.NavIndex, value)
	{
	}

	private NavIndexProperty()
	{
	}

	internal override ColumnWidthValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> tokens)
	{
		CssTokenReader reader = new CssTokenReader(ilz(), tokens);
		ColumnWidthValue value = new ColumnWidthValue(reader.aaow());
		// The check is on the number held inside the value; 0 is rejected along with negatives,
		// while 1 passes.
		if (value.inu().iwo() <= 0f)
		{
			// The token given to the exception comes from a second aaow call on the same reader.
			throw new CssParseException(reader.aaow());
		}
		return value;
	}

	protected override CssProperty<ColumnWidthValue> __n5feceb66ffc86f38d952786c()
	{
		return new NavIndexProperty();
	}

	internal static NavIndexProperty CreateInitial()
	{
		return new NavIndexProperty(new ColumnWidthValue(ComponentValue2.wiv(), CssLength.ahhg()));
	}
}
