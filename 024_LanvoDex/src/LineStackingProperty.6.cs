using System;
using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Parses a line-stacking shorthand into separate items for line height, ruby and shifts. Each
/// recognized keyword becomes its own item, and unknown tokens are skipped. GetDefaults gives one
/// default per item kind. CreateEmpty supplies the blank instance the base class needs.
/// </summary>
class LineStackingProperty : CssPropertyParser
{
    internal LineStackingProperty(CssTerm start, IList<CssTerm> tokens)
		: base(PropertyType.LineStacking, start, tokens)
	{
	}

	private LineStackingProperty()
	{ }

    /// <summary>
    /// Unlike a strict parser, this never throws on an unknown token. It throws only when the list
    /// is empty.
    /// </summary>
    protected override PropertyList ParseItems(IList<CssTerm> tokens, PropertyList result)
    {
        if (tokens.Count == 0)
        {
            throw new ParseException2(FieldName);
        }
        IEnumerator<CssTerm> tk_enum = tokens.GetEnumerator();
        try
        {
            // Every recognized token becomes its own single-token item, added right away. For
            // example, "include-ruby exclude-ruby" produces two RubyItems, and "max-height foo"
            // produces one LineHeightItem.
            while (tk_enum.MoveNext())
            {
                CssTerm item = tk_enum.Current;
                switch (item.Type)
                {
                    case TokenType.KeywordInlineLineHeight:
                    case TokenType.KeywordBlockLineHeight:
                    case TokenType.KeywordMaxHeight:
                    case TokenType.KeywordGridHeight:
                        result.Add(new LineHeightItem(FieldName, new CssTerm[] { item }));
                        break;

                    case TokenType.KeywordExcludeRuby:
                    case TokenType.KeywordIncludeRuby:
                        result.Add(new RubyItem(FieldName, new CssTerm[] { item }));
                        break;

                    case TokenType.KeywordConsiderShifts:
                    case TokenType.KeywordDisregardShifts:
                        result.Add(new ShiftItem(FieldName, new CssTerm[] { item }));
                        break;

                    // Any other token type is ignored silently, so a list with no recognized
                    // keywords yields no items without an error.
                    default:
                        break;
                }
            }
        }
        finally
        {
            // The finally block disposes the enumerator even when an item constructor throws
            // partway through the list.
            if (tk_enum != null)
            {
                tk_enum.Dispose();
            }
        }
        return result;
    }

    /// <summary>
    /// Defaults come in the order line height, ruby, shift, one item each.
    /// </summary>
    protected override PropertyList GetDefaults()
    {
        PropertyList values = new PropertyList();
        values.Add(LineHeightItem.CreateDefault);
        values.Add(RubyItem.CreateDefault);
        values.Add(ShiftItem.CreateDefault);
        return values;
    }

	protected override CssProperty3<HandlerValue> CreateEmpty()
	{
		return new LineStackingProperty();
	}
}
