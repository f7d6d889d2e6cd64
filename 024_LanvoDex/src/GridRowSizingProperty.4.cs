/*
 * Holds grid row sizing as a generic term sequence built from the value tokens. The value
 * constructor is private, so code outside this class gets a value-built instance only through
 * Initial.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class GridRowSizingProperty : PropertyBase<CssValue>
{

	internal GridRowSizingProperty(CssToken nameToken, IList<CssToken> tokens) : base(PropertyType.GridRowSizing, nameToken, tokens)
	{
	}

	private GridRowSizingProperty(CssValue value) : base(PropertyType.GridRowSizing, value)
	{
	}

	private GridRowSizingProperty()
	{
	}

	internal override CssValue ParseValue(IList<CssToken> tokens)
	{
		CssTermSequence sequence = new CssTermSequence(GetNameToken(), tokens);
		return new CssValue(sequence.Build());
	}

	protected override PropertyBase<CssValue> CreateInstance()
	{
		return new GridRowSizingProperty();
	}

	internal static GridRowSizingProperty Initial
	{
		get
		{
			// The default pairs an empty token with the factory's default term.
			return new GridRowSizingProperty(new CssValue(CssToken.CreateEmpty(), CssTermFactory.CreateDefault()));
		}
	}
}
