/*
 * Pushes the boolean false onto the given stack and pops nothing.
 */
using System.Collections.Generic;

internal class FalseOperation : StackOperation, IOperation
{
    public override void Execute(Stack<object> A_0)
    {
        A_0.Push(false);
    }

    public FalseOperation()
        : base()
    {
    }
}
