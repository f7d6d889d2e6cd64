/*
 * Executing this instruction always pushes boolean true onto the shared stack.
 */
using System.Collections.Generic;

internal class BoolStackPusher : InstructionBase, IStackOperation {
	public override void Execute(Stack<object> stack) {
		// Nothing is popped first, so the stack grows by one.
		stack.Push(true);
	}
}
