/*
 * Parses the Target property's tokens into components, one per token, of three kinds: position,
 * name or new-target. CreateItems supplies the defaults, one of each kind, and CreateInstance
 * returns a blank instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class TargetProperty : MultiValueProperty
{
    internal TargetProperty(Token token, IList<Token> values)
        : base(PropertyType.Target, token, values)
    {
    }

    private TargetProperty()
    {
    }

    protected override ComponentList ParseValues(IList<Token> tokens, ComponentList result)
    {
        // Tokens are taken in input order, so "parent tab front" yields a name, a new-target and a
        // position component in that order.
        foreach (Token token in tokens)
        {
            switch (token.Kind)
            {
                case TokenType.KeywordAbove:
                case TokenType.KeywordFront:
                case TokenType.KeywordBack:
                case TokenType.KeywordBehind:
                    // Each component gets Reader() and its own one-token array.
                    result.Add(new TargetPositionProperty(Reader(), new Token[] { token }));
                    break;
                case TokenType.KeywordCurrent:
                case TokenType.KeywordRoot:
                case TokenType.KeywordParent:
                case TokenType.KeywordNew:
                case TokenType.KeywordModal:
                case TokenType.String:
                    result.Add(new TargetNameProperty(Reader(), new Token[] { token }));
                    break;
                case TokenType.KeywordWindow:
                case TokenType.KeywordTab:
                case TokenType.KeywordNone:
                    result.Add(new TargetNewProperty(Reader(), new Token[] { token }));
                    break;
                // Any other token kind throws, ending the loop with result holding only the
                // components already added for earlier tokens.
                default:
                    throw new UnexpectedTokenException(token);
            }
        }
        return result;
    }

    protected override ComponentList CreateItems()
    {
        // A new list is built on each call, holding the name, new-target and position defaults in
        // that order.
        ComponentList items = new ComponentList();
        items.Add(TargetNameProperty.DefaultTargetName);
        items.Add(TargetNewProperty.CreateDefault());
        items.Add(TargetPositionProperty.CreateDefault);
        return items;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new TargetProperty();
    }
}
