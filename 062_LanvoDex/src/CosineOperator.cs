/*
 * Pops one value, treats it as degrees by dividing by the degrees-per-radian factor, and pushes
 * its cosine, so 180 gives -1.
 */
using System;
using System.Collections.Generic;

internal class CosineOperator : OperationBase, IOperation
{
	public override void Serialize(Stack<object> stack)
	{
		stack.Push(Math.Cos(ConvertToDouble(stack.Pop()) / 57.29577951308232));
	}

	void IOperation.Serialize(Stack<object> stack)
	{
		Serialize(stack);
	}
}
