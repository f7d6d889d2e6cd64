/*
 * Pops two values and pushes whether they are equal according to Equals.
 */
using System.Collections.Generic;

internal class StackEqualsOperator : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}
