/*
 * Pops one value off the stack, rounds it up, and pushes the result back.
 */
using System;
using System.Collections.Generic;

using System;
using System.Collections;
internal class CeilingOperator : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		// Ceiling rounds toward positive infinity: 2.1 becomes 3, and -2.5 becomes -2.
		stack.Push((object)Math.Ceiling(esj(stack.Pop())));
	}
}
