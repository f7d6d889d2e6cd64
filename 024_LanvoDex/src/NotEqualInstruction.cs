/*
 * Pops the top two stack values and pushes true when Equals reports them different.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Collections;

internal class NotEqualInstruction : OperationBase, IEqualityOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        A_0.Push(!A_0.Pop().Equals(A_0.Pop()));
    }
}
