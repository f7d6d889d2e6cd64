/*
 * Pops top d2 then d1, both via hva, and pushes d1 - d2; pushing 5 then 2 yields 3.
 */
using System.Collections.Generic;

/// <summary>
/// sub
/// </summary>
class SubtractOperator : OperatorBase, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double d2 = hva(stack.Pop());
        double d1 = hva(stack.Pop());

        stack.Push(d1 - d2);
    }
}
