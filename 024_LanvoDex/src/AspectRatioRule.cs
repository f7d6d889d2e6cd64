/*
 * Parses an aspect-ratio token into a width number and a height number, and matches media whose
 * width/height quotient is exactly equal to their quotient.
 */
using LanvoDex.General.Paper.Css.Parser;

internal partial class AspectRatioRule : TokenRuleBase, IValueRule
{
	public AspectRatioRule(afe name, afe value) : base(name, value)
	{
		// Any token that is not of aspect-ratio type makes the constructor throw axt.
		if (value.ᜅ() != TokenType.AspectRatio)
		{
			throw new axt(value);
		}
		using (afd numbers = sprⅿ.ᜀ(value.ᜄ(), sprⅿ.NumberType.Number))
		{
			numbers.MoveNext();
			this.ratioWidth = new bhr(true).ᜀ(numbers.ᜂ()).ᜇ();
			numbers.MoveNext();
			this.ratioHeight = new bhr(true).ᜀ(numbers.ᜂ()).ᜇ();
		}
	}

	public override bool Matches(afv media)
	{
		// Exact float equality, so a ratio of 16/9 matches 1920x1080 only if both quotients round
		// to the same float.
		return this.ratioWidth / this.ratioHeight == (float)media.ᜁ().Width / (float)media.ᜁ().Height;
	}
}
