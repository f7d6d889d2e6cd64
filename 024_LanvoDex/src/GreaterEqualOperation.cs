/*
 * Pops two values, converts each with hch, and pushes whether the deeper one is at least the top
 * one.
 */
using System.Collections.Generic;

internal class GreaterEqualOperation : OpcodeBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
                double a = hch(A_0.Pop());
                double b = hch(A_0.Pop());
                // Order matters: pushing 5 then 3 yields 5 >= 3, true.
                A_0.Push(b >= a);
    }
}
