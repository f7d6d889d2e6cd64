/*
 * Pushes true when the top value's Equals rejects the value beneath it; a null top value throws
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using intPtr = System.IntPtr;
using System.Drawing.Imaging;
internal class NotEqualsOperation:StackOperation,IStackOperation
{

    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        A_0.Push(!A_0.Pop().Equals(A_0.Pop()));
    }
}
