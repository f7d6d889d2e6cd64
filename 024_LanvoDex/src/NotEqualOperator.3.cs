/*
 * Compares the top value with the one beneath it using object Equals, without conversion, and
 * pushes the negated result.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class NotEqualOperator : OperationBase, IStackOperator
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(!stack.Pop().Equals(stack.Pop()));
	}
}
