/*
 * Pops a number and pushes it truncated toward zero: -2.7 becomes -2.
 */
using System;
using System.Collections.Generic;

internal class TruncateOperator : OperatorBase, IStackOperation
{
	public override void Execute(Stack<object> obj)
	{
		obj.Push(System.Math.Truncate(asFloat(obj.Pop())));
	}
}
