/*
 * Pops an angle in degrees, converts it to radians and pushes its sine; 90 yields 1.
 */
using System;
using System.Collections.Generic;

internal class SinOperator : OperationBase, IOperation
{
	void IOperation.Serialize(Stack<object> stack)
	{
		((OperationBase)this).Serialize(stack);
	}

	public override void Serialize(Stack<object> stack)
	{
		stack.Push(Math.Sin(ConvertToDouble(stack.Pop()) / (180.0 / Math.PI)));
	}
}
