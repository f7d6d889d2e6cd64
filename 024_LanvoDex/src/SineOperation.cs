/*
 * Replaces the top stack value with its sine, read as degrees.
 */
using System;
using System.Collections.Generic;

internal class SineOperation : OperatorBase, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		// Dividing by 180/π converts degrees to radians; 90 yields 1.
		stack.Push(Math.Sin(ToDouble(stack.Pop()) / 57.29577951308232));
	}
}
