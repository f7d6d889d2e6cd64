/*
 * Parses the background shorthand into a DeclarationList of sub-part items and supplies a default
 * item for each part. Each term's token type picks the part it becomes: lengths, numbers,
 * percentages and position keywords make a position part; identifiers and hex colors make a color;
 * url and none make an image; repeat keywords make a repeat; scroll and fixed make an attachment.
 * After each part, when CssTermSequence.sde matches at the next index, the entry looked up by that
 * part's PropertyType is passed true and the following term is consumed.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty : CssMultiPartProperty
{
	internal BackgroundProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Background, term, terms)
	{
	}

	private BackgroundProperty()
	{
	}

	protected override DeclarationList ParseBackground(IList<CssTerm> terms, DeclarationList declarations)
	{
		// The loop advances index once per pass at its end. It adds one more step for a paired
		// position term and one more for each term consumed by the sde check.
		int index = 0;
		while (index < terms.Count)
		{
			CssTerm term = terms[index];
			TokenType tokenType = term.yjv();
			switch (tokenType)
			{
				case TokenType.Number:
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
				// A position term pairs with the next term only if that term is also a
				// position-type token. For example, "10px top" becomes one two-term part and top
				// is skipped. With "10px red", a one-term position part is made and red is handled
				// on the next pass.
				if (index < terms.Count - 1)
				{
					CssTerm nextTerm = terms[index + 1];
					TokenType nextType = nextTerm.yjv();
					switch (nextType)
					{
						case TokenType.Number:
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
						declarations.Add(new CssBackgroundPart(izh(), new CssTerm[] { term, nextTerm }));
						index++;
						break;
						default:
						declarations.Add(new CssBackgroundPart(izh(), new CssTerm[] { term }));
						break;
					}
				}
				else
				{
					declarations.Add(new CssBackgroundPart(izh(), new CssTerm[] { term }));
				}
				if (CssTermSequence.sde(terms, index + 1))
				{
					declarations.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundPosition).__n6b86b273ff34fce19d6b804e(true);
					index++;
				}
				break;
				case TokenType.Ident:
				case TokenType.Hexcolor:
				declarations.Add(new CssColorItem(izh(), new CssTerm[] { term }));
				if (CssTermSequence.sde(terms, index + 1))
				{
					declarations.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundColor).__n6b86b273ff34fce19d6b804e(true);
					index++;
				}
				break;
				case TokenType.Url:
				case TokenType.KeywordNone:
				declarations.Add(new CssImageItem(izh(), new CssTerm[] { term }));
				if (CssTermSequence.sde(terms, index + 1))
				{
					declarations.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundImage).__n6b86b273ff34fce19d6b804e(true);
					index++;
				}
				break;
				case TokenType.KeywordRepeat:
				case TokenType.KeywordRepeatX:
				case TokenType.KeywordRepeatY:
				case TokenType.KeywordNoRepeat:
				declarations.Add(new BackgroundRepeatProperty(izh(), new CssTerm[] { term }));
				if (CssTermSequence.sde(terms, index + 1))
				{
					declarations.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundRepeat).__n6b86b273ff34fce19d6b804e(true);
					index++;
				}
				break;
				case TokenType.KeywordScroll:
				case TokenType.KeywordFixed:
				declarations.Add(new BackgroundAttachmentProperty(izh(), new CssTerm[] { term }));
				if (CssTermSequence.sde(terms, index + 1))
				{
					declarations.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundAttachment).__n6b86b273ff34fce19d6b804e(true);
					index++;
				}
				break;
				// Any token type not listed aborts the whole shorthand, and the exception carries
				// the offending term.
				default:
				throw new CssParseException(term);
			}
			index++;
		}
		// The check is on the whole list after the loop. For example, an empty terms list with an
		// empty incoming list fails here with izh() instead of a term.
		if (declarations.__n4b227777d4dd1fc61c6f884f() == 0)
		{
			throw new CssParseException(izh());
		}
		return declarations;
	}

	/// <summary>
	/// The defaults hold one item per part kind, each from its type's factory: attachment, color,
	/// image, repeat and position.
	/// </summary>
	protected override DeclarationList CreateDefaultParts()
	{
		DeclarationList defaults = new DeclarationList();
		defaults.Add(BackgroundAttachmentProperty.CreateScrolling());
		defaults.Add(CssColorItem.assb());
		defaults.Add(CssImageItem.adcg());
		defaults.Add(BackgroundRepeatProperty.CreateInitial());
		defaults.Add(CssBackgroundPart.aepk());
		return defaults;
	}

	protected override CssPropertyBase<AnimationValue> CreateEmpty()
	{
		return new BackgroundProperty();
	}
}
