/*
 * Replaces the top two stack values with whether they differ.
 */
using System;
using System.Collections.Generic;

internal class NotEqualInstruction : InstructionBase, IStackInstruction {
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
		// Equals runs on the top value, so a null there throws.
		stack.Push((object)(!stack.Pop().Equals((object)stack.Pop())));
	}
}
