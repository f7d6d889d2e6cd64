/*
 * Pops the divisor, then the dividend that was pushed before it, and pushes their quotient; both
 * operands go through gvw.
 */
using System.Collections.Generic;

internal class DivideOperator : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double divisor = gvw(stack.Pop());
        double dividend = gvw(stack.Pop());
        stack.Push(dividend / divisor);
    }
}
