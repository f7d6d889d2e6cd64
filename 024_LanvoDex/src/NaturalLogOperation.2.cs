/*
 * Pops the top value, converts it with ejs, and pushes its logarithm to base e.
 */
using System;
using System.Collections.Generic;
internal class NaturalLogOperation : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(System.Math.Log((double)(ejs(stack.Pop())), 2.718281828459045));
	}

}
