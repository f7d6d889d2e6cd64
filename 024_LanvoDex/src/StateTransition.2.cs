/*
 * Describes one rule of a parser state machine, where TryTransition reports whether a token is
 * accepted in the current state and which state follows. A rule built with from and to states
 * fires only in its from state, and if it has no tokens it accepts any token there. A rule built
 * from tokens alone fires in every state but leaves the state unchanged.
 */
using System.Diagnostics;
using LanvoDex.General.Paper.Css.Parser;

[DebuggerDisplay("From: {_stateType}; To: {next}")]
internal class StateTransition
{
	private ParserStateType _stateType;
	private ParserStateType next;
	private TokenType[] _tokens;
	private bool _anyState;

	public StateTransition(ParserStateType from, ParserStateType to, params TokenType[] tokens)
	{
		_stateType = from;
		next = to;
		_tokens = tokens;
	}

	public StateTransition(params TokenType[] tokens)
	{
		_tokens = tokens;
		_anyState = true;
	}

	public static StateTransition ForTokens(params TokenType[] tokens)
	{
		return new StateTransition(tokens);
	}

	public bool TryTransition(ParserStateType current, TokenType token, out ParserStateType nextState)
	{
		// Undefined is the output whenever the method returns false.
		nextState = ParserStateType.Undefined;
		if (_anyState)
		{
			foreach (TokenType candidate in _tokens)
			{
				if (candidate == token)
				{
					nextState = current;
					return true;
				}
			}
			return false;
		}
		if (_stateType != current)
		{
			return false;
		}
		if (_tokens.Length == 0)
		{
			nextState = next;
			return true;
		}
		foreach (TokenType candidate in _tokens)
		{
			if (candidate == token)
			{
				nextState = next;
				return true;
			}
		}
		return false;
	}
}
