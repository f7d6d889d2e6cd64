/*
 * Expands a background shorthand value into separate declarations for color, position, image,
 * repeat and attachment. The parse override walks the tokens left to right and sorts each one by
 * its token type; a position may take one or two tokens in a row. After each component,
 * spr1479.qvb is tried on the next index, and when it is true the declaration of that type is
 * looked up, passed true, and that next token is skipped. An unknown token type, or a value that
 * yields no declarations, throws CssParseException. DefaultValues gives one default declaration
 * per component.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class BackgroundProperty2 : ShorthandPropertyBase
{
	internal BackgroundProperty2(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.Background, nameToken, valueTokens)
	{
	}

	private BackgroundProperty2()
	{
	}

	protected override DeclarationList __n5feceb66ffc86f38d952786c(IList<ComponentValue2> tokens, DeclarationList declarations)
	{
		int index = 0;
		while (index < tokens.Count)
		{
			ComponentValue2 token = tokens[index];
			TokenType tokenType = token.wit();
			// Any identifier or hex color is taken as the color component, so a keyword not
			// matched by a case below can only land here if it tokenizes as Ident.
			if (tokenType == TokenType.Ident || tokenType == TokenType.Hexcolor)
			{
				declarations.Add(new spr735(ilz(), new ComponentValue2[] { token }));
				// When qvb holds for the following token, that token is consumed here by the extra
				// increment, so the loop never parses it as a component.
				if (spr1479.qvb(tokens, index + 1))
				{
					declarations.__n5feceb66ffc86f38d952786c(PropertyType.BackgroundColor).__n5feceb66ffc86f38d952786c(true);
					index++;
				}
			}
			else if (tokenType == TokenType.Number || IsPositionToken(tokenType))
			{
				// A numeric or position token in last place can only form a one-token position.
				if (index >= tokens.Count - 1)
				{
					declarations.Add(new spr2064(ilz(), new ComponentValue2[] { token }));
				}
				else
				{
					ComponentValue2 nextToken = tokens[index + 1];
					TokenType nextType = nextToken.wit();
					// Two adjacent position tokens join into one declaration, e.g. "10px 20px"
					// gives one position with both tokens and index moves past 20px; "left red"
					// gives a one-token position and red is read on the next pass.
					if (nextType == TokenType.Number || IsPositionToken(nextType))
					{
						declarations.Add(new spr2064(ilz(), new ComponentValue2[] { token, nextToken }));
						index++;
					}
					else
					{
						declarations.Add(new spr2064(ilz(), new ComponentValue2[] { token }));
					}
				}
				if (spr1479.qvb(tokens, index + 1))
				{
					declarations.__n5feceb66ffc86f38d952786c(PropertyType.BackgroundPosition).__n5feceb66ffc86f38d952786c(true);
					index++;
				}
			}
			else
			{
				switch (tokenType)
				{
				case TokenType.Url:
				case TokenType.KeywordNone:
					declarations.Add(new spr2718(ilz(), new ComponentValue2[] { token }));
					if (spr1479.qvb(tokens, index + 1))
					{
						declarations.__n5feceb66ffc86f38d952786c(PropertyType.BackgroundImage).__n5feceb66ffc86f38d952786c(true);
						index++;
					}
					break;
				case TokenType.KeywordRepeat:
				case TokenType.KeywordRepeatX:
				case TokenType.KeywordRepeatY:
				case TokenType.KeywordNoRepeat:
					declarations.Add(new spr674(ilz(), new ComponentValue2[] { token }));
					if (spr1479.qvb(tokens, index + 1))
					{
						declarations.__n5feceb66ffc86f38d952786c(PropertyType.BackgroundRepeat).__n5feceb66ffc86f38d952786c(true);
						index++;
					}
					break;
				case TokenType.KeywordScroll:
				case TokenType.KeywordFixed:
					declarations.Add(new BackgroundAttachmentParser(ilz(), new ComponentValue2[] { token }));
					if (spr1479.qvb(tokens, index + 1))
					{
						declarations.__n5feceb66ffc86f38d952786c(PropertyType.BackgroundAttachment).__n5feceb66ffc86f38d952786c(true);
						index++;
					}
					break;
				default:
					// Any token type not listed rejects the whole shorthand.
					throw new CssParseException(token);
				}
			}
			// This step and the inner increments together move past every token already used.
			index++;
		}
		// With an empty token list nothing is added, so the count is zero and the method throws.
		if (declarations.__n6b86b273ff34fce19d6b804e() != 0)
		{
			return declarations;
		}
		throw new CssParseException(ilz());
	}

	/// <summary>
	/// True for the length units, percent and the five side or center keywords; plain numbers are
	/// tested by the caller.
	/// </summary>
	private static bool IsPositionToken(TokenType tokenType)
	{
		switch (tokenType)
		{
		case TokenType.ValueEms:
		case TokenType.ValueExs:
		case TokenType.ValuePx:
		case TokenType.ValueCm:
		case TokenType.ValueMm:
		case TokenType.ValueIn:
		case TokenType.ValuePt:
		case TokenType.ValuePc:
		case TokenType.ValuePercent:
		case TokenType.KeywordLeft:
		case TokenType.KeywordCenter:
		case TokenType.KeywordRight:
		case TokenType.KeywordTop:
		case TokenType.KeywordBottom:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Five defaults, one for each component the parser can add.
	/// </summary>
	protected override DeclarationList DefaultValues()
	{
		return new DeclarationList
		{
			BackgroundAttachmentParser.CreateDefault(),
			spr735.aoez(),
			spr2718.aank(),
			spr674.aklo(),
			spr2064.abvt()
		};
	}

	/// <summary>
	/// Returns a blank instance built through the private constructor.
	/// </summary>
	protected override CssProperty<BorderWidthValue2> __n5feceb66ffc86f38d952786c()
	{
		return new BackgroundProperty2();
	}
}
