/*
 * Pops the divisor first and then the dividend, and pushes the remainder; with doubles a zero
 * divisor yields NaN.
 */
using System.Collections.Generic;

class ModuloOperation : OperationBase, IEqualityOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double divisor=hbt(stack.Pop());
        double dividend=hbt(stack.Pop());
        stack.Push(dividend%divisor);
    }
}
