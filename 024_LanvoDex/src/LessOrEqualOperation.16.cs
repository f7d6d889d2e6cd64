/*
 * Pops the right operand first, then the left, converts each to double through gxb, and pushes
 * whether left is less than or equal to right.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using intPtr = System.IntPtr;
using System.Drawing.Imaging;
internal class LessOrEqualOperation:StackOperation,IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        double p1 = gxb(A_0.Pop()); 
        double p0 = gxb(A_0.Pop()); 
        A_0.Push(p0 <= p1);
    }
}
