/*
 * The divisor is popped first and the dividend second, so pushing 6 and then 3 leaves 2; the
 * division is done in double arithmetic.
 */
using System.Collections.Generic;

internal class DivideOperation : InstructionBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double divisor = hgv(stack.Pop());
        double dividend = hgv(stack.Pop());
        stack.Push(dividend / divisor);
    }
}
