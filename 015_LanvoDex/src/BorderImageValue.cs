/*
 * Parses and renders a border-image shorthand from CSS tokens. A single token must be the none
 * keyword. Otherwise two leading lengths are required, followed by an optional third length and an
 * optional color. The constructor fills the readonly fields once, the accessors expose them, and
 * RenderText writes them back as text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderImageValue : CssValueNode
{
	private readonly CssLength2 firstValue;

	private readonly CssLength2 secondValue;

	private readonly CssLength2 singleValue;

	private readonly ColorProperty color;

	private readonly bool isNone;

	internal BorderImageValue(IList<CssToken> tokens)
		: base(tokens[0])
	{
		// With one token only "none" is accepted; any other single token throws, so a lone length
		// is never valid.
		if (tokens.Count == 1)
		{
			if (tokens[0].Type() != TokenType.KeywordNone)
			{
				throw new CssUnexpectedTokenException(tokens[0]);
			}
			isNone = true;
			return;
		}
		// From here on, at least two tokens are assumed; both must parse as lengths or the
		// offending token is reported.
		isNone = false;
		if (!new CssLengthParser(false).__n5feceb66ffc86f38d952786c(tokens[0], out firstValue))
		{
			throw new CssUnexpectedTokenException(tokens[0]);
		}
		if (!new CssLengthParser(false).__n5feceb66ffc86f38d952786c(tokens[1], out secondValue))
		{
			throw new CssUnexpectedTokenException(tokens[1]);
		}
		// Three tokens: the third is a length when its type is one of the listed absolute or
		// font-relative units, otherwise it must parse as a color. For example, with "1px 2px 3pt"
		// the third token is stored as singleValue; with "1px 2px red" the same token is stored as
		// the color and singleValue stays null.
		if (tokens.Count == 3)
		{
			TokenType type = tokens[2].Type();
			if (type == TokenType.ValueEms || type == TokenType.ValueExs || type == TokenType.ValuePx || type == TokenType.ValueCm || type == TokenType.ValueMm || type == TokenType.ValueIn || type == TokenType.ValuePt || type == TokenType.ValuePc)
			{
				if (!new CssLengthParser(false).__n5feceb66ffc86f38d952786c(tokens[2], out singleValue))
				{
					throw new CssUnexpectedTokenException(tokens[2]);
				}
				// Returns early so that a length in the third position is never also read as a
				// color.
				return;
			}
			ColorProvider provider;
			if (!new spr2001().__n5feceb66ffc86f38d952786c(tokens[2], out provider))
			{
				throw new CssUnexpectedTokenException(tokens[2]);
			}
			color = new ColorProperty(tokens[2], provider);
		}
		else if (tokens.Count == 4)
		{
			if (!new CssLengthParser(false).__n5feceb66ffc86f38d952786c(tokens[2], out singleValue))
			{
				throw new CssUnexpectedTokenException(tokens[2]);
			}
			ColorProvider provider;
			if (!new spr2001().__n5feceb66ffc86f38d952786c(tokens[3], out provider))
			{
				throw new CssUnexpectedTokenException(tokens[3]);
			}
			color = new ColorProperty(tokens[2], provider);
		}
		else if (tokens.Count > 4)
		{
			throw new CssUnexpectedTokenException(tokens[4]);
		}
	}

	/// <summary>
	/// Builds the none value on an empty token, for use when no shorthand is present.
	/// </summary>
	internal BorderImageValue()
		: base(CssToken.CreateEmpty())
	{
		isNone = true;
	}

	[SpecialName]
	public bool IsNone()
	{
		return isNone;
	}

	[SpecialName]
	public System.Drawing.Color? Color()
	{
		// Returns null when no color token was given, so callers can tell "no color" apart from
		// any real color.
		if (color != null)
		{
			return new System.Drawing.Color?(color.GetColor());
		}
		return null;
	}

	[SpecialName]
	public CssLength2 SingleValue()
	{
		return singleValue;
	}

	[SpecialName]
	public CssLength2 SecondValue()
	{
		return secondValue;
	}

	[SpecialName]
	public CssLength2 FirstValue()
	{
		return firstValue;
	}

	[SpecialName]
	protected override string RenderText()
	{
		int num = 10;
		StringBuilder val = new StringBuilder();
		if (IsNone())
		{
			val.Append(LanvoDex.Actions.PdfNamedAction.b("", num));
			return val.ToString();
		}
		val.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", num), firstValue, secondValue);
		if (singleValue != null)
		{
			val.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", num), singleValue);
		}
		if (color != null)
		{
			val.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", num), color);
		}
		return val.ToString();
	}

	[SpecialName]
	public static BorderImageValue CreateEmpty()
	{
		return new BorderImageValue();
	}
}
