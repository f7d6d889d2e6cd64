/*
 * Pops two stack values and pushes the earlier-pushed one divided by the top one.
 */
using System.Collections.Generic;

internal class DivideOperation : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        double A_1 = hvg(A_0.Pop());
        double A_2 = hvg(A_0.Pop());
        // Pushing 8 then 2 gives 8 / 2 = 4.
        A_0.Push(A_2 / A_1);
    }

    public DivideOperation()
    {
    }
}
