/*
 * Execution pushes the OperatorInvoker given at construction onto the stack.
 */
using System.Collections.Generic;

internal class OperandPusher : spr᩺, sprṤ {
	public OperandPusher(OperatorInvoker A_0) {
		base.ᜀ = A_0;
	}

	public override void Execute(Stack<object> A_0) {
		A_0.Push(base.ᜀ);
	}
}
