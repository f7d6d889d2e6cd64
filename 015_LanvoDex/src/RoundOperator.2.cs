/*
 * Pops one stack value, converts it, and pushes it back rounded by Math.Round, where midpoints
 * round to even (2.5 becomes 2).
 */
using System;
using System.Collections.Generic;

internal class RoundOperator : StackOperator, IStackOperator
{
	public override void Execute(Stack<object> txSeq)
	{
		txSeq.Push(Math.Round(Convert(txSeq.Pop())));
	}

	/// <summary>
	/// The explicit interface implementation forwards to the public override, so both paths behave
	/// the same.
	/// </summary>
	void IStackOperator.Execute(Stack<object> txSeq)
	{
		Execute(txSeq);
	}
}
