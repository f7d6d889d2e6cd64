/*
 * Pops a, then b, and pushes b > a, so pushing 5 and then 3 leaves true.
 */
using System.Collections.Generic;

class GreaterThanOperator : InstructionBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double a = hbg(stack.Pop());
        double b = hbg(stack.Pop());
        stack.Push(b > a);
    }
}
