/*
 * Represents font size adjust, keeping its value as a generic term sequence rather than a typed
 * value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class FontSizeAdjustProperty : PropertyBase<CssValue>
{

	internal FontSizeAdjustProperty(CssToken nameToken, IList<CssToken> tokens) : base(PropertyType.FontSizeAdjust, nameToken, tokens)
	{
	}

	internal FontSizeAdjustProperty(CssValue value) : base(PropertyType.FontSizeAdjust, value)
	{
	}

	private FontSizeAdjustProperty()
	{
	}

	/// <summary>
	/// The value is built from all the tokens as one term sequence, with the name token passed
	/// along, so no keyword or number check happens here.
	/// </summary>
	internal override CssValue ParseValue(IList<CssToken> tokens)
	{
		CssTermSequence sequence = new CssTermSequence(GetNameToken(), tokens);
		return new CssValue(sequence.Build());
	}

	protected override PropertyBase<CssValue> CreateInstance()
	{
		return new FontSizeAdjustProperty();
	}

	public static FontSizeAdjustProperty Initial
	{
		get
		{
			return new FontSizeAdjustProperty(CssValue.CreateDefault());
		}
	}
}
