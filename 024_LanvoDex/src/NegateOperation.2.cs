/*
 * Pops one value, passes it through ᜀ and pushes the arithmetic negation of that result.
 */
using System.Collections.Generic;

internal class NegateOperation : StackOperation, IOperation
{
    public override void Execute(Stack<object> A_0)
    {
        A_0.Push(- ᜀ(A_0.Pop()));
    }

    public NegateOperation()
        : base()
    {
    }
}
