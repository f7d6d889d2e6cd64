/*
 * Replaces the top stack value with the result hbt returns for it.
 */
using System.Collections.Generic;
using System.Web;
using System.Collections;

internal class TransformInstruction : OperationBase, IEqualityOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        A_0.Push(hbt(A_0.Pop()));
    }
}
