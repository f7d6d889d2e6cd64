/*
 * Parses and holds a value made of horizontal and vertical lengths, an optional blur length and an
 * optional color, or else the none keyword. The constructor reads a list of one to four tokens,
 * converts lengths with CssValueParser and colors with SelectorParser, and throws
 * UnexpectedTokenException at the first token that doesn't fit. BuildText writes the parts back in
 * the same order and skips blur and color when they are null.
 */
using System.Collections.Generic;

internal class CssBorderValue : CssExpression
{
	private readonly CssLength horizontal;

	private readonly CssLength vertical;

	private readonly CssLength blur;

	private readonly ColorPropertyValue color;

	private readonly bool isNone;

	protected override string BuildText()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if (IsNone())
		{
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		else
		{
			// Unless the value is none, horizontal and vertical are always written. The
			// parameterless instance has isNone set and both lengths null.
			stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), horizontal, vertical);
		}
		if (blur != null)
		{
			stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), blur);
		}
		if (color != null)
		{
			stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), color);
		}
		return stringBuilder.ToString();
	}

	public bool IsNone()
	{
		return isNone;
	}

	/// <summary>
	/// Returns null when no color was parsed; otherwise returns the color the ColorPropertyValue
	/// reports.
	/// </summary>
	public System.Nullable<System.Drawing.Color> Color()
	{
		if (color == null)
		{
			return null;
		}
		return color.Color();
	}

	public CssLength Blur()
	{
		return blur;
	}

	public CssLength Vertical()
	{
		return vertical;
	}

	public CssLength Horizontal()
	{
		return horizontal;
	}

	public static CssBorderValue Default()
	{
		return new CssBorderValue();
	}

	/// <summary>
	/// The base call reads tokens[0], so an empty list fails before any check here.
	/// </summary>
	internal CssBorderValue(IList<Token> tokens)
		: base(tokens[0])
	{
		// A single token must be the none keyword, and nothing else is parsed in that case.
		if (tokens.Count == 1)
		{
			if (tokens[0].Kind != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
			{
				throw new UnexpectedTokenException(tokens[0]);
			}
			isNone = true;
			return;
		}
		isNone = false;
		if (!new CssValueParser(false).__n5feceb66ffc86f38d952786c(tokens[0], out horizontal))
		{
			throw new UnexpectedTokenException(tokens[0]);
		}
		if (!new CssValueParser(false).__n5feceb66ffc86f38d952786c(tokens[1], out vertical))
		{
			throw new UnexpectedTokenException(tokens[1]);
		}
		if (tokens.Count == 2)
		{
			return;
		}
		if (tokens.Count == 3)
		{
			// With three tokens, a third token whose kind is one of the listed units is parsed as
			// the blur length; any other third token must parse as a color.
			switch (tokens[2].Kind)
			{
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
				if (!new CssValueParser(false).__n5feceb66ffc86f38d952786c(tokens[2], out blur))
				{
					throw new UnexpectedTokenException(tokens[2]);
				}
				return;
			}
			ColorValue colorValue;
			if (new SelectorParser().__n5feceb66ffc86f38d952786c(tokens[2], out colorValue))
			{
				color = new ColorPropertyValue(tokens[2], colorValue);
				return;
			}
			throw new UnexpectedTokenException(tokens[2]);
		}
		// Four tokens are read as blur and then color; a longer list is rejected at its fifth
		// token.
		if (tokens.Count != 4)
		{
			if (tokens.Count > 4)
			{
				throw new UnexpectedTokenException(tokens[4]);
			}
			return;
		}
		if (!new CssValueParser(false).__n5feceb66ffc86f38d952786c(tokens[2], out blur))
		{
			throw new UnexpectedTokenException(tokens[2]);
		}
		ColorValue shadowColor;
		if (!new SelectorParser().__n5feceb66ffc86f38d952786c(tokens[3], out shadowColor))
		{
			throw new UnexpectedTokenException(tokens[3]);
		}
		color = new ColorPropertyValue(tokens[2], shadowColor);
	}

	internal CssBorderValue()
		: base(Token.CreateEmpty())
	{
		isNone = true;
	}
}
