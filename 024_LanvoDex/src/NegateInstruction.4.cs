/*
 * Pops the top stack value, negates what hab returns for it, and pushes the result.
 */
using System.Collections.Generic;

internal class NegateInstruction : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        A_0.Push(-hab(A_0.Pop()));
    }
}
