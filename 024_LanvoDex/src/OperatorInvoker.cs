/*
 * Rejects a null or empty name, resolves it once through OperandFactory, then passes that result
 * and the stack to OperandFactory on each execution.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class OperatorInvoker : spr᩺, sprṤ {
	public OperatorInvoker(string A_0) {
		if (A_0 == null || A_0 == string.Empty) {
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		base.ᜀ = OperandFactory.ᜀ(A_0);
	}

	public override void Execute(Stack<object> A_0) {
		OperandFactory.ᜀ(base.ᜀ, A_0);
	}
}
