/*
 * Binds the FitPosition property type to a BackgroundPosition value: ParseValue hands the tokens
 * straight to the BackgroundPosition token constructor, the empty private constructor backs
 * CreateInstance, and CreateDefault starts from the 0% 0% position that BackgroundPosition.Create
 * returns.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FitPositionProperty : CssProperty<BackgroundPosition>
{
	internal FitPositionProperty(CssNode nameToken, IList<CssNode> valueTokens)
		: base(PropertyType.FitPosition, nameToken, valueTokens)
	{
	}

	internal FitPositionProperty(BackgroundPosition value)
		: base(PropertyType.FitPosition, value)
	{
	}

	private FitPositionProperty()
	{
	}

	internal override BackgroundPosition ParseValue(IList<CssNode> tokens)
	{
		return new BackgroundPosition(tokens);
	}

	protected override CssProperty<BackgroundPosition> CreateInstance()
	{
		return new FitPositionProperty();
	}

	public static FitPositionProperty CreateDefault()
	{
		return new FitPositionProperty(BackgroundPosition.Create());
	}
}
