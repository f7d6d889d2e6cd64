/*
 * Matches a candidate whose ᜁ() size has the aspect ratio given by an aspect-ratio CSS token. The
 * constructor reads that token's two numbers into too and ᜁ, and the match compares too/ᜁ with
 * width/height.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

internal class AspectRatioFilter : AspectRatioFilterBase, sprễ
{
	public AspectRatioFilter(CssTokenReader name, CssTokenReader value)
		: base(name, value)
	{
		if (value.ᜅ() == LanvoDex.General.Paper.Css.Parser.TokenType.AspectRatio)
		{
			TokenEnumerator enumerator = TokenValueParser.ᜀ(value.ᜄ(), TokenValueParser.NumberType.Number);
			try
			{
				enumerator.MoveNext();
				too = new Converter(true).ᜀ(enumerator.ᜂ()).ᜇ();
				enumerator.MoveNext();
				ᜁ = new Converter(true).ᜀ(enumerator.ᜂ()).ᜇ();
				return;
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
		}
		// Reached only when the value token is not an aspect ratio; the parsing path returns from
		// inside the try.
		throw new InvalidOperandException(value);
	}

	public override bool ᜀ(Candidate candidate)
	{
		return too / ᜁ == (float)candidate.ᜁ().Width / (float)candidate.ᜁ().Height;
	}
}
