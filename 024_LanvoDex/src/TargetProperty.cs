/*
 * Turns the value tokens of a target property into a list of handlers, sorting each token by its
 * type into a position, name or new-context handler. Any other token type stops parsing with a
 * ParseException. Without given tokens, the default list holds one created instance of each
 * handler kind. CreateRule returns an empty instance through the private constructor.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetProperty : CssPropertyParser
{
    internal TargetProperty(CssTokenReader name, IList<CssTokenReader> value)
        : base(PropertyType.Target, name, value)
    {
    }


    private TargetProperty()
    {
    }


    protected override ValueList ParseSelectors(IList<CssTokenReader> list, ValueList results)
    {
        // Each token becomes its own one-token handler, so results keep token order: for example,
        // "front" then "tab" gives a position handler followed by a new handler.
        foreach (CssTokenReader i in list)
        {
            TokenType token = i.Type();
            switch (token)
            {
                case TokenType.KeywordAbove:
                case TokenType.KeywordFront:
                case TokenType.KeywordBehind:
                case TokenType.KeywordBack:
                    results.Add(new TargetPositionHandler(GetPropertyType(), new[] {i}));
                    break;
                case TokenType.KeywordCurrent:
                case TokenType.KeywordParent:
                case TokenType.KeywordRoot:
                case TokenType.KeywordNew:
                case TokenType.KeywordModal:
                case TokenType.String:
                    results.Add(new TargetNameBuilder(GetPropertyType(), new[] {i}));
                    break;
                case TokenType.KeywordWindow:
                case TokenType.KeywordTab:
                case TokenType.KeywordNone:
                    results.Add(new TargetNewHandler(GetPropertyType(), new[] {i}));
                    break;
                default:
                    // Handlers added before the bad token remain in results.
                    throw new ParseException(i);
            }
        }
        return results;
    }


    protected override ValueList CreateDefaultSelectors()
    {
        ValueList list = new ValueList();

        // The defaults come in the order name, new, position.
        list.Add(TargetNameBuilder.Create());
        list.Add(TargetNewHandler.Create());
        list.Add(TargetPositionHandler.Create());

        return list;
    }


    protected override CssProperty<ICssNode> CreateRule()
    {
        return new TargetProperty();
    }
}
