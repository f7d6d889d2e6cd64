/*
 * Describes one edge of a token-driven parser state machine, tested through TryMatch against the
 * current state and token.
 */
using System;
using System.Diagnostics;
using LanvoDex.General.Paper.Css.Parser;

[DebuggerDisplay("From: {_stateType}; To: {next}")]
internal class ParserTransition
{
    private ParserStateType _stateType;
    private ParserStateType next;
    private TokenType[] allowedToken;
    private bool isElseState;

    /// <summary>
    /// A bound transition fires only from stateType and moves to next.
    /// </summary>
    public ParserTransition(ParserStateType stateType, ParserStateType next, params TokenType[] allowedToken)
    {
        this._stateType = stateType;
        this.next = next;
        this.allowedToken = allowedToken;
    }
    /// <summary>
    /// This form has no source state: it accepts the listed tokens in whatever state is current and
    /// keeps that state.
    /// </summary>
    public ParserTransition(params TokenType[] allowedToken)
    {
        this.allowedToken = allowedToken;
        this.isElseState = true;
    }

    public static ParserTransition ForTokens(params TokenType[] allowedToken)
    {
        return new ParserTransition(allowedToken);
    }

    /// <summary>
    /// On no match targetType stays Undefined. Example: a token-only transition for token T, asked
    /// in state X with T, yields X.
    /// </summary>
    public bool TryMatch(ParserStateType stateType, TokenType currentToken, out ParserStateType targetType)
    {
        targetType = ParserStateType.Undefined;
        bool accepted = false;
        if (this.isElseState)
        {
            foreach (TokenType token in this.allowedToken)
            {
                if (token.Equals(currentToken))
                {
                    targetType = stateType;
                    accepted = true;
                    break;
                }
            }
        }
        else if (this._stateType.Equals(stateType))
        {
            // Only bound transitions accept any token when their list is empty; a token-only
            // transition with no tokens never matches.
            if (this.allowedToken.Length == 0)
            {
                targetType = this.next;
                return true;
            }
            foreach (TokenType token in this.allowedToken)
            {
                if (token.Equals(currentToken))
                {
                    targetType = this.next;
                    accepted = true;
                    break;
                }
            }
        }
        return accepted;
    }
}
