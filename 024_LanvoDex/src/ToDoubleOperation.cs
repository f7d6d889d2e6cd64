using System.Collections.Generic;

internal class ToDoubleOperation : StackOperation, IStackOperation {
	public override void Execute(Stack<object> A_0) {
		// Replaces the top value in place; an empty stack makes Pop throw.
		A_0.Push(ToDouble(A_0.Pop()));
	}
}
