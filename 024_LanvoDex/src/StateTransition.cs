using System;
using System.Diagnostics;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents a state transition.
/// </summary>
[DebuggerDisplay("From: {_stateType}; To: {next}")]
internal class StateTransition
{
	private ParserStateType _stateType;
	private ParserStateType next;
	private TokenType[] _expectedTokens;
	private bool _isOr;

	/// <summary>
	/// Creates a new object of type Transition.
	/// </summary>
	public StateTransition(ParserStateType from, ParserStateType to, params TokenType[] expectedTokens)
	{
	   this._stateType = from;
	   this.next = to;
	   this._expectedTokens = expectedTokens;
	}

	public StateTransition(params TokenType[] expectedTokens)
	{
	   this._expectedTokens = expectedTokens;
	   this._isOr = true;
	}

	public static StateTransition Of(params TokenType[] expectedTokens)
	{
	   return new StateTransition(expectedTokens);
	}
	/// <summary>
	/// Is checking if the given token fits the transition.
	/// </summary>
	/// <param name="stateType">The current state.</param>
	/// <param name="token">The token to check.</param>
	/// <param name="next">Gets the new state in case of success.</param>
	/// <returns>True if the transition fits, otherwise false.</returns>
	public bool TryMatch(ParserStateType stateType, TokenType token, out ParserStateType next)
	{
	   next = ParserStateType.Undefined;

	   if (this._isOr)
	   {
		  foreach (var expected in this._expectedTokens)
		  {
			 if (expected.Equals(token))
			 {
				next = stateType;
				return true;
			 }
		  }

		  return false;
	   }

	   if (this._stateType.Equals(stateType))
	   {
		   if (this._expectedTokens.Length == 0)
		   {
			  next = this.next;
			  return true;
		   }

		  foreach (var expected in this._expectedTokens)
		  {
			 if (expected.Equals(token))
			 {
				next = this.next;
				return true;
			 }
		  }
	   }

	   return false;
	}
}
