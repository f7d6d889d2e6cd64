/*
 * Pops two values, converts each with hbk, and pushes their floating-point remainder.
 */
using System.Collections.Generic;

internal class ModuloInstruction : StackInstruction, IStackInstruction
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		// The top value is the divisor, so pushing 7 then 3 gives 1.
		double divisor = hbk(stack.Pop());
		double dividend = hbk(stack.Pop());
		stack.Push(dividend % divisor);
	}

	public ModuloInstruction()
	{
	}
}
