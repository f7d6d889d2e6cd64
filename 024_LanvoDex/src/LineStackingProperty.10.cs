/*
 * Parses a shorthand value in which each recognized keyword becomes its own single-token
 * component, grouped by kind into line-height, ruby and shift components.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineStackingProperty : CssShorthandProperty
{
	internal LineStackingProperty(CssToken nameToken, IList<CssToken> valueTokens)
		: base(PropertyType.LineStacking, nameToken, valueTokens)
	{
	}

	private LineStackingProperty()
	{
	}

	protected override ComponentList ParseValue(IList<CssToken> tokens, ComponentList components)
	{
		// An empty value is rejected rather than falling back to the defaults.
		if (tokens.Count == 0)
		{
			throw new CssParseException(itj());
		}
		// Components are added in input order, one per token, so a repeated keyword yields two
		// components of the same kind.
		foreach (CssToken token in tokens)
		{
			// Token types that match no case fall through silently and add nothing, and no error
			// is raised for them.
			switch (token.xmi())
			{
			case TokenType.KeywordInlineLineHeight:
			case TokenType.KeywordBlockLineHeight:
			case TokenType.KeywordMaxHeight:
			case TokenType.KeywordGridHeight:
				components.Add(new LineHeightComponent(itj(), new CssToken[] { token }));
				break;
			case TokenType.KeywordExcludeRuby:
			case TokenType.KeywordIncludeRuby:
				components.Add(new RubyComponent(itj(), new CssToken[] { token }));
				break;
			case TokenType.KeywordConsiderShifts:
			case TokenType.KeywordDisregardShifts:
				components.Add(new ConsiderShiftsComponent(itj(), new CssToken[] { token }));
				break;
			}
		}
		return components;
	}

	/// <summary>
	/// Provides one default component for each of the three kinds.
	/// </summary>
	protected override ComponentList DefaultComponents()
	{
		return new ComponentList
		{
			LineHeightComponent.xno(),
			RubyComponent.ajha(),
			ConsiderShiftsComponent.alcm()
		};
	}

	protected override PropertyBase<AnyValue> CreateInstance()
	{
		return new LineStackingProperty();
	}
}
