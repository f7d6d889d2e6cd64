/*
 * Swaps the top two stack items; Pop throws InvalidOperationException if fewer than two exist.
 */
using System.Collections.Generic;


internal class StackSwapper : OperatorBase, IOperator {
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
        object val1 = stack.Pop();
        object val2 = stack.Pop();
        stack.Push(val1);
        stack.Push(val2);
    }
}
