/*
 * Pops one operand, passes it through hdn, and pushes e raised to that result.
 */
using System;
using System.Collections.Generic;

internal class ExpOperator : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Exp(hdn(stack.Pop())));
    }
}
