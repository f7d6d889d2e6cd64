/*
 * Replaces the top two stack values with a bool: true when they differ.
 */
using System;
using System.Collections.Generic;

internal class NotEqualOperation : StackOperation, IStackOperator {
    public override void Execute(Stack<object> stack) {
        // Equals is called on the former top item, with the item beneath it as argument.
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
    public NotEqualOperation() {
    }
}
