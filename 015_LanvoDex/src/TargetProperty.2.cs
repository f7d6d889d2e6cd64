/*
 * Represents the target property as a list of values. ParseItems walks every token in order and
 * appends one item per token to the list it is given. Position keywords become TargetPosition; the
 * none, window and tab keywords become TargetNew; strings and the parent, current, root, new and
 * modal keywords become TargetName. CreateDefaultItems supplies one default of each kind.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetProperty : ValueListProperty
{
    /// <summary>
    /// The only non-private constructor takes tokens; default values come from CreateDefaultItems
    /// rather than from a value constructor.
    /// </summary>
    internal TargetProperty(TokenReader token, IList<TokenReader> tokens)
         : base(PropertyType.Target, token, tokens)
    {
    }

    private TargetProperty()
    {
    }

    protected override CssValueList ParseItems(System.Collections.Generic.IList<TokenReader> tokens, CssValueList values)
    {
        TokenReader current;
        TokenType tokenType;

        // Each item is built from a one-element array holding just its own token; an empty token
        // list returns values unchanged.
        foreach (var lexem in tokens)
        {
            current = lexem;
            tokenType = current.GetTokenType();
            switch (tokenType)
            {
                case TokenType.KeywordAbove:
                    values.Add(new TargetPosition(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.KeywordBehind:
                    values.Add(new TargetPosition(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.String:
                    values.Add(new TargetName(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.KeywordFront:
                    values.Add(new TargetPosition(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.KeywordBack:
                    values.Add(new TargetPosition(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.KeywordNone:
                    values.Add(new TargetNew(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.KeywordWindow:
                    values.Add(new TargetNew(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.KeywordTab:
                    values.Add(new TargetNew(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.KeywordParent:
                    values.Add(new TargetName(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.KeywordCurrent:
                    values.Add(new TargetName(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.KeywordRoot:
                    values.Add(new TargetName(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.KeywordNew:
                    values.Add(new TargetName(PropertyKind(), new TokenReader[] { current }));
                    break;
                case TokenType.KeywordModal:
                    values.Add(new TargetName(PropertyKind(), new TokenReader[] { current }));
                    break;
                default:
                    // Any other token type stops parsing with a CssParseException at that token,
                    // and items added before it stay in values.
                    throw new CssParseException(current);
            }
        }

        return values;
    }

    protected override CssValueList CreateDefaultItems()
    {
        
        // The defaults are added in the order name, new, position, one of each.
        var list = new CssValueList();
        list.Add(TargetName.Default());
        list.Add(TargetNew.Default());
        list.Add(TargetPosition.Default());
        return list;
    }

    /// <summary>
    /// Returns a blank instance built by the private constructor.
    /// </summary>
    protected override TypedStyleProperty<CssValueListValue> CreateInstance()
    {
        
        return new TargetProperty();
    }
}
