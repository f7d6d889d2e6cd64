/*
 * Splits a shorthand's token list into four groups by token type (color, line keywords, style
 * keywords, skip keywords) and adds one item per non-empty group to the result list. GetDefaults
 * supplies one default item for each of the same four groups, in the same order. CreateEmpty gives
 * the base class a blank instance of this property.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class BackgroundProperty
    : CssPropertyParser
{
    internal BackgroundProperty(CssTerm start, IList<CssTerm> tokens)
        : base(PropertyType.Background, start, tokens)
    {
    }

    private BackgroundProperty()
    {
    }

    /// <summary>
    /// Tokens are sorted in one pass, and items are added only after the loop. A bad token
    /// therefore throws before anything reaches result.
    /// </summary>
    protected override PropertyList ParseItems(IList<CssTerm> tokens, PropertyList result)
    {
        // An empty token list is rejected up front, and the exception names the field rather than
        // a token.
        if (tokens.Count == 0)
        {
            throw new ParseException2(FieldName);
        }
	    IList<CssTerm> color = new List<CssTerm>();
        IList<CssTerm> line = new List<CssTerm>();
        IList<CssTerm> style = new List<CssTerm>();
        IList<CssTerm> skip = new List<CssTerm>();
        int pos = 0;
        while (pos < tokens.Count)
        {
            CssTerm token = tokens[pos];
            switch (token.Type)
            {
                case TokenType.KeywordUnderline:
                case TokenType.KeywordOverline:
                case TokenType.KeywordLineThrough:
                case TokenType.KeywordBlink:
                    line.Add(token);
                    break;
                case TokenType.KeywordDotted:
                case TokenType.KeywordDashed:
                case TokenType.KeywordSolid:
                case TokenType.KeywordDouble:
                case TokenType.KeywordWavy:
                    style.Add(token);
                    break;
                case TokenType.KeywordObjects:
                case TokenType.KeywordSpaces:
                case TokenType.KeywordInk:
                case TokenType.KeywordEdges:
                    skip.Add(token);
                    break;
                // "none" goes into the same group as the line keywords, so it ends up in the
                // ImageLayerItem.
                case TokenType.KeywordNone:
		            line.Add(token);
			        break;
                case TokenType.Hexcolor:
                case TokenType.Color:
                // Plain identifiers are treated as colors, so any unlisted word lands in the color
                // group.
                case TokenType.Ident:
                    color.Add(token);
                    break;
                // Any other token type aborts the parse, and the exception carries the offending
                // token.
                default:
                    throw new ParseException2(token);
            }
            pos++;
        }
        // Each group yields at most one item, in the order color, line, style, skip. For example,
        // "underline red dotted" gives color [red], line [underline] and style [dotted]: three
        // items, with no skip item.
        if (color.Count > 0)
        {
            result.Add(new TextDecorationColorProperty(FieldName, color));
        }
        if (line.Count > 0)
        {
            result.Add(new ImageLayerItem(FieldName, line));
        }
        if (style.Count > 0)
        {
            result.Add(new BorderStyleItem(FieldName, style));
        }
        if (skip.Count > 0)
        {
            result.Add(new KeywordListItem(FieldName, skip));
        }
        return result;
    }

    /// <summary>
    /// One default per group, in the same order ParseItems emits them.
    /// </summary>
    protected override PropertyList GetDefaults()
    {
        PropertyList values = new PropertyList();
        values.Add( TextDecorationColorProperty.CreateDefault);
        values.Add( ImageLayerItem.CreateDefault);
        values.Add( BorderStyleItem.CreateDefault);
        values.Add( KeywordListItem.CreateDefault);
        return values;
    }

    protected override CssProperty3<HandlerValue> CreateEmpty()
    {
        return new BackgroundProperty();
    }
}
