/*
 * Pops two stack values and pushes a boxed true when the top value's Equals rejects the one
 * beneath.
 */
using System.Collections.Generic;

internal class NotEqualOperation : StackOperation, IStackOperation {

    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) => stack.Push((object)!stack.Pop().Equals(stack.Pop()));
}
