/*
 * Parses the terms of the Target property into a list of CSS values, picking one of three value
 * kinds for each token by its token type. Tokens that fit no kind abort the parse with
 * ParseException. A default list holding one value of each kind is also provided.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class TargetPropertyParser : PropertyBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="TargetPropertyParser" /> class.
	/// </summary>
	/// <param name="term">The term.</param>
	/// <param name="terms">The terms.</param>
	internal TargetPropertyParser(TokenReader term, IList<TokenReader> terms)
	:
		base(LanvoDex.General.Paper.Css.Model.PropertyType.Target, term, terms)
	{
	}

	private TargetPropertyParser()
	{
	}

	/// <summary>
	/// Filters the values.
	/// </summary>
	/// <param name="terms">The terms.</param>
	/// <param name="values">The values.</param>
	/// <returns></returns>
	/// <exception cref="ParseException"></exception>
	protected override CssValueList ParseTargetValues(IList<TokenReader> terms, CssValueList values)
	{
		// Each term is handled on its own and appends exactly one value or throws, so the result
		// keeps input order; the list passed in is appended to and returned, not replaced.
		foreach (TokenReader current in terms)
		{
			TokenType tokenType = current.GetTokenType();
			switch (tokenType)
			{
			// The position keywords above, back, front and behind become a TargetPositionProperty
			// wrapping only that token.
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAbove:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBack:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFront:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind:
				values.Add(new TargetPositionProperty(this.GetPropertyType(), new TokenReader[]
				{
					current
				}));
				break;
			default:
				// Although written before the later cases, default runs only for tokens no case
				// label matches: current, root, parent, new and modal become a ParentValue, and
				// anything else throws on that token.
				if (tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCurrent && tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRoot && tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordParent && tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNew && tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordModal)
				{
					throw new ParseException(current);
				}
				values.Add(new ParentValue(this.GetPropertyType(), new TokenReader[]
				{
					current
				}));
				break;
			// The keywords none, window and tab become a TargetNewProperty.
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWindow:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTab:
				values.Add(new TargetNewProperty(this.GetPropertyType(), new TokenReader[]
				{
					current
				}));
				break;
			// A string token, like the name keywords handled in default, becomes a ParentValue.
			case LanvoDex.General.Paper.Css.Parser.TokenType.String:
				values.Add(new ParentValue(this.GetPropertyType(), new TokenReader[]
				{
					current
				}));
				break;
			}
		}
		return values;
	}

	/// <summary>
	/// One entry of each value kind, in the order name, new, position, with the position set to
	/// above.
	/// </summary>
	protected override CssValueList CreateDefaultValues()
	{
		CssValueList result = new CssValueList();
		result.Add(ParentValue.CreateDefault());
		result.Add(TargetNewProperty.CreateDefault());
		result.Add(TargetPositionProperty.CreateAbove());
		return result;
	}

	/// <summary>
	/// Returns a new instance built by the private parameterless constructor, which passes no
	/// property type or terms to the base.
	/// </summary>
	protected override ValueProperty<CssValueType> CreateInstance()
	{
		return new TargetPropertyParser();
	}
}
