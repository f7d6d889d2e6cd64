/*
 * Stack operation that pushes the Boolean false without popping anything.
 */
using System.Collections.Generic;

internal class FalseOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> A_0)
    {
        A_0.Push(false);
    }
}
