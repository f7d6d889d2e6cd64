/*
 * Pops y and then x, and pushes true when the deeper operand x is less than y.
 */
using System.Collections.Generic;

internal class LessThanOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        double y = ᜀ(stack.Pop());
        double x = ᜀ(stack.Pop());
        stack.Push(x < y);
    }
}
