/*
 * Describes one parser state transition for a set of token types. A transition bound to a state
 * accepts only that state, moves to its target state, and accepts every token when its token list
 * is empty. A transition made by ForTokens ignores the state: a listed token keeps the parser in
 * its current state.
 */
using System; using Spire.License; 
using System.Diagnostics;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css;
using LanvoDex;
[DebuggerDisplay("From: {_stateType}; To: {next}")]
internal class ParserTransition
{
    private ParserStateType _stateType;
    private ParserStateType next;
    private TokenType[] _tokens;
    /// <summary>
    /// When true, _stateType and next are unused, and a matching token leaves the state unchanged.
    /// </summary>
    private bool _matchAnyState = false;

    public ParserTransition(ParserStateType stateType, ParserStateType next, params TokenType[] val)
    {
        this._stateType = stateType;
        this.next = next;
        this._tokens = val;
    }

    public ParserTransition(params TokenType[] val)
    {
        this._tokens = val;
        this._matchAnyState = true;
    }

    public static ParserTransition ForTokens(params TokenType[] val)
    {
        return new ParserTransition(val);
    }

    /// <summary>
    /// On failure, next is set to Undefined. For example, ForTokens(A) given state S and token A
    /// yields S.
    /// </summary>
    public bool TryMove(ParserStateType stateType, TokenType tok, out ParserStateType next)
    {
        next = ParserStateType.Undefined;
        bool flag = false;
        // In this mode an empty token list never matches, unlike the state-bound case below.
        if (this._matchAnyState)
        {
            foreach (LanvoDex.General.Paper.Css.Parser.TokenType type in this._tokens)
            {
                if (type.Equals(tok))
                {
                    next = stateType;
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        if (!this._stateType.Equals(stateType))
            return false;
        if (this._tokens.Length == 0)
        {
            next = this.next;
            return true;
        }
        foreach (LanvoDex.General.Paper.Css.Parser.TokenType type in this._tokens)
        {
            if (type.Equals(tok))
            {
                next = this.next;
                flag = true;
                break;
            }
        }
        return flag;
    }

}
