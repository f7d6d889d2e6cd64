/*
 * Pops two operands and pushes whether the deeper one is greater than the top one.
 */
using System.Collections.Generic;

class GreaterThanOperator : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double a1, a2; a2 = gyc(stack.Pop()); a1 = gyc(stack.Pop()); stack.Push((object)(a1 > a2));
    }
}
