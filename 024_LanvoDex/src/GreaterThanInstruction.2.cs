/*
 * Pops two stack values and pushes whether the deeper one exceeds the top one.
 */
using System.Collections.Generic;

internal class GreaterThanInstruction : InstructionBase, IStackInstruction
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		// The first pop is the right operand, so swapping these pops would invert the comparison.
		double a = hak(stack.Pop());
		double b = hak(stack.Pop());
		stack.Push(b > a);
	}
}
