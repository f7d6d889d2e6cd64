/*
 * Pushes the boolean true onto the shared operand stack, boxed as object.
 */
using System.Collections.Generic;
class TruePusher : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(true);
    }
}
