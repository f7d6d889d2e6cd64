/*
 * Turns each token, by its keyword type, into one of three kinds of single-token item and appends
 * it to result in input order. CreateDefaults gives one default item of each kind, and
 * CreateInstance makes a blank copy through the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
internal class LineStackingProperty : CssPropertyParser
{
	internal LineStackingProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.LineStacking, token, values)
	{
	}

	private LineStackingProperty()
	{
	}

	protected override ComponentValueList ParseValues(IList<ComponentValue> values, ComponentValueList result)
	{
		if (values.Count == 0)
		{
			throw new InvalidValueException(ium());
		}
		// Each token becomes a separate item, so two keywords of the same kind give two items; for
		// example, include-ruby followed by exclude-ruby appends two RubyItems.
		foreach (ComponentValue spr in values)
		{
			TokenType tokenType = spr.xvm();
			// With no default branch, a token of any other type is skipped silently, so a
			// non-empty list made only of such tokens returns result unchanged.
			switch (tokenType)
			{
			case TokenType.KeywordInlineLineHeight:
			case TokenType.KeywordBlockLineHeight:
			case TokenType.KeywordMaxHeight:
			case TokenType.KeywordGridHeight:
				result.Add(new LineHeightItem(ium(), new ComponentValue[] { spr }));
				break;
			case TokenType.KeywordExcludeRuby:
			case TokenType.KeywordIncludeRuby:
				result.Add(new RubyItem(ium(), new ComponentValue[] { spr }));
				break;
			case TokenType.KeywordConsiderShifts:
			case TokenType.KeywordDisregardShifts:
				result.Add(new BaselineItem(ium(), new ComponentValue[] { spr }));
				break;
			}
		}
		return result;
	}

	protected override ComponentValueList CreateDefaults()
	{
		ComponentValueList spr = new ComponentValueList();
		spr.Add(LineHeightItem.CreateInlineLineHeight());
		spr.Add(RubyItem.ajyl());
		spr.Add(BaselineItem.alvb());
		return spr;
	}

	protected override PropertyBase<BackgroundValue> CreateInstance()
	{
		return new LineStackingProperty();
	}
}
