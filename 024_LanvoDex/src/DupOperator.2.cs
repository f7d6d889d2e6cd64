/*
 * Duplicates the top stack item, pushing the same object reference twice.
 */
using System.Collections.Generic;

internal class DupOperator : StackOperation, IStackOperation {
	public override void Execute(Stack<object> stack) {
		object item = stack.Pop();
		stack.Push(item);
		stack.Push(item);
	}
}
