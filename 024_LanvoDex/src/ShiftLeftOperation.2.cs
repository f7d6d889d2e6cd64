/*
 * Pops a shift count, then a value, and pushes the value shifted by that count.
 */
using System.Collections.Generic;
internal class ShiftLeftOperation : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		int shift = (int)(ejs(stack.Pop()));
		int value = (int)(ejs(stack.Pop()));
		if (shift > 0)
		{
			stack.Push(value >> shift);
			return;
		}
		// A zero or negative count shifts left by its magnitude: value 5 with shift -2 pushes 20.
		stack.Push(value << -shift);
	}

}
