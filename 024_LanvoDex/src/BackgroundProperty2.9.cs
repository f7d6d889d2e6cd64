/*
 * Turns a sequence of CSS terms into a shorthand value list, and supplies its defaults and a blank
 * instance for the base class. Numeric and length terms are placed by their position in the
 * sequence, while URL and keyword terms are placed by their token type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

// This class provides the implementation of the 'background' property.
internal class BackgroundProperty2 : FontPropertyBase
{
	internal BackgroundProperty2(CssTerm a, IList<CssTerm> b) :
		base(PropertyType.Background, a, b)
	{
	}

	private BackgroundProperty2()
	{
	}

	/// <summary>
	/// Each term is appended to b as a one-term node. For example, url, 10px, 2em, 5% gives a
	/// UrlNode, then a BorderImageSliceProperty for 10px at index 1, a KeywordNode for 2em at index
	/// 2 and a ColorNode for 5% at index 3.
	/// </summary>
	protected override CssValueList ParseValues(IList<CssTerm> a, CssValueList b)
	{
		int n = 0;
		foreach (var c in a)
		{
			TokenType d = c.wji();
			switch (d)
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
					// A numeric term at index 0, or at index 4 and above, matches no branch and is
					// dropped.
					if (n == 1)
					{
						b.Add(new BorderImageSliceProperty(imk(), new CssTerm[] { c }));
					}
					else if (n == 2)
					{
						b.Add(new KeywordNode(imk(), new CssTerm[] { c }));
					}
					else if (n == 3)
					{
						b.Add(new ColorNode(imk(), new CssTerm[] { c }));
					}
					break;
				case TokenType.Url:
				case TokenType.KeywordNone:
					b.Add(new UrlNode(imk(), new CssTerm[] { c }));
					break;
				case TokenType.KeywordAuto:
					b.Add(new KeywordNode(imk(), new CssTerm[] { c }));
					break;
				case TokenType.KeywordFill:
					b.Add(new BorderImageSliceProperty(imk(), new CssTerm[] { c }));
					break;
				case TokenType.KeywordRepeat:
				case TokenType.KeywordStretch:
				case TokenType.KeywordRound:
				case TokenType.KeywordSpace:
					b.Add(new SizeNode(imk(), new CssTerm[] { c }));
					break;
			}
			++n;
		}
		// Throws when this check on the list yields zero, for example when the input holds only
		// dropped terms.
		if (b.__n4b227777d4dd1fc61c6f884f() != 0)
		{
			return b;
		}
		throw new CssParseException(imk());
	}

	protected override CssValueList DefaultValues()
	{
		CssValueList l = new CssValueList();
		l.Add(UrlNode.aoeq());
		l.Add(BorderImageSliceProperty.CreateDefaultSlice());
		l.Add(ColorNode.nrx());
		l.Add(KeywordNode.ipb());
		l.Add(SizeNode.aanm());
		return l;
	}

	protected override PropertyBase<ShorthandValue> CreateNew()
	{
		return new BackgroundProperty2();
	}
}
