/*
 * Pops two values as doubles and pushes true when the one beneath is less than or equal to the top
 * one.
 */
using System.Collections.Generic;

internal class LessOrEqualOperation : StackOperation, IStackOperation
{
    public LessOrEqualOperation()
    {
    }

    public override void Execute(Stack<object> stack)
    {
        double second = ToDouble(stack.Pop());
        double first = ToDouble(stack.Pop());
        stack.Push(first <= second);
    }
}
