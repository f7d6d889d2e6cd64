/*
 * Pops a shift count, then a value, and pushes the value shifted left for positive counts and
 * right otherwise.
 */
using System.Collections.Generic;

class ShiftCommand : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        int shift = (int)fny(stack.Pop());

        int value = (int)fny(stack.Pop());

        if (shift > 0)
            stack.Push(value << shift);

        else
            stack.Push(value >> -shift);
    }
}
