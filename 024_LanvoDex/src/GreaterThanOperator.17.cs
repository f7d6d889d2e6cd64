/*
 * Pops two numbers and pushes whether the first pushed exceeds the second: 5, 3 gives true.
 */
using System.Collections.Generic;

internal class GreaterThanOperator : OperationBase, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        double num = base.gtg(A_0.Pop());
        double num2 = base.gtg(A_0.Pop());
        A_0.Push(num2 > num);
    }
}
