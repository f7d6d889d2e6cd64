using System;
using System.Collections.Generic;

internal class EqualsOperation : Operation, IInstruction
{
	public override void Execute(Stack<object> A_0)
	{
		// Pops two values, compares the top to the next with Equals, and pushes the boolean
		// result.
		A_0.Push(A_0.Pop().Equals(A_0.Pop()));
	}
}
