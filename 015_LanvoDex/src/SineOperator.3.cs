/*
 * Pops a value, converts it with ᜀ, takes it as degrees and pushes its sine.
 */
using System;
using System.Collections.Generic;

internal class SineOperator : BaseOperation, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		// Dividing by 180/π turns degrees into radians; for example, 90 becomes π/2 and pushes 1.
		stack.Push(Math.Sin(ᜀ(stack.Pop()) / 57.29577951308232));
	}

	void IStackOperation.Execute(Stack<object> stack)
	{
		Execute(stack);
	}
}
