/*
 * Splits the transition shorthand into longhand declarations, one per term, choosing the longhand
 * from each token's type. ParseDeclarations walks the terms in order and threads one State through
 * ParseItem, so the meaning of a time value depends on what came before it. CreateDeclarations
 * supplies the default property, duration, delay and timing-function declarations.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TransitionShorthandProperty : ListPropertyBase
{
    internal TransitionShorthandProperty(TokenReader term, IList<TokenReader> terms)
        : base(PropertyType.Transition, term, terms)
    {
    }

    private TransitionShorthandProperty()
    {
    }

    protected override DeclarationList ParseDeclarations(IList<TokenReader> terms, DeclarationList declarations)
    {
        // An empty shorthand is rejected and reported with ᜊ().
        if (terms.Count == 0)
        {
            throw new CssParseException(ᜊ());
        }
        IEnumerator<TokenReader> items = terms.GetEnumerator();
        // State is shared by ref across all items and is never reset between them.
        State state = State.Undefined;
        while (items.MoveNext())
        {
            declarations.Add(ParseItem(items.Current, ref state));
        }
        return declarations;
    }
    
    protected override DeclarationList CreateDeclarations()
    {
        DeclarationList result = new DeclarationList();
        result.Add(TransitionPropertyValue.CreateDefault());
        result.Add(TransitionDurationParser.CreateInitial());
        result.Add(TransitionDelayProperty.Initial());
        result.Add(TransitionTimingFunctionProperty.CreateDefault());

        return result;
    }

    private Declaration ParseItem(TokenReader term, ref State state)
    {
        TokenType tokenType = term.ᜅ();
        switch (tokenType)
        {
            case TokenType.Ident:
            case TokenType.KeywordNone:
            case TokenType.KeywordAll:
                state = State.TransitionProperty;
                return new TransitionPropertyValue(ᜊ(), new TokenReader[] { term });
            case TokenType.ValueMs:
            case TokenType.ValueS:
                // The first time value seen, or one right after a property name, is the duration;
                // any later time value is the delay. Tracing opacity 1s 2s ease: 1s follows the
                // property and becomes the duration, and 2s follows a duration and becomes the
                // delay. In 1s ease 2s, the 2s follows a timing function and so is also a delay.
                if (state == State.Undefined || state == State.TransitionProperty)
                {
                    state = State.TransitionDuration;
                    return new TransitionDurationParser(ᜊ(), new TokenReader[] { term });
                }
                state = State.TransitionDelay;
                return new TransitionDelayProperty(ᜊ(), new TokenReader[] { term });
            case TokenType.KeywordLinear:
            case TokenType.KeywordEase:
            case TokenType.KeywordEaseIn:
            case TokenType.KeywordEaseOut:
            case TokenType.KeywordEaseInOut:
            case TokenType.KeywordCubicBezier:
                state = State.TransitionTimingFunction;
                return new TransitionTimingFunctionProperty(ᜊ(), new TokenReader[] { term });
            // Any other token type fails the whole shorthand with the offending token.
            default:
                throw new CssParseException(term);
        }
    }

    protected override TypedProperty<CommaSeparatedList> CreateInstance()
    {
        return new TransitionShorthandProperty();
    }

    private enum State
    {
        Undefined,
        TransitionProperty,
        TransitionDuration,
        TransitionDelay,
        TransitionTimingFunction
    }
}
