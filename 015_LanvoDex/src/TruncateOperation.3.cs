/*
 * Pops one operand and pushes its integer part, rounding toward zero, so -2.7 becomes -2.
 */
using System;
using System.Collections.Generic;

internal class TruncateOperation : OperandConverter, IStackOperation {
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
		stack.Push((object) Math.Truncate(OperandConverter.ToDouble(stack.Pop())));
	}
}
