/*
 * Pops two operands and pushes their bitwise OR if the deeper one is an int, otherwise their
 * logical OR as booleans.
 */
using System.Collections.Generic;

internal class OrInstruction : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // The top of the stack is the right operand, so it is popped first.
        object a = stack.Pop();
        object b = stack.Pop();

        if (b.GetType() == typeof(int))
        {
            int left = (int)hab(b);
            int right = (int)hab(a);
            stack.Push(left | right);
            return;
        }

        // Any non-int left operand is cast to bool; both values are already popped, so || skips no
        // evaluation.
        bool leftFlag = (bool)b;
        bool rightFlag = (bool)a;
        stack.Push(leftFlag || rightFlag);
    }
}
