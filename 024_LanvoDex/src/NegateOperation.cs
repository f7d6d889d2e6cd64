/*
 * Pops the top stack value and pushes its negation in its place.
 */
using System.Collections.Generic;

internal class NegateOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> A_0)
    {
        A_0.Push(-ᜀ(A_0.Pop()));
    }
}
