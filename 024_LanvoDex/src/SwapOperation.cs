/*
 * Stack operation that exchanges the top two entries. With A below B, it pops B then A and pushes
 * B then A, leaving A on top. Stack<T>.Pop throws InvalidOperationException when fewer than two
 * entries exist.
 */
using System.Collections.Generic;
using LanvoDex.Actions;

internal class SwapOperation : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
        object top = stack.Pop();
        object second = stack.Pop();
        stack.Push(top);
        stack.Push(second);
    }
}
