/*
 * Pops two values, converts each with fny, and pushes their product as a double.
 */
using System.Collections.Generic;

internal class MultiplyOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        double num = fny(A_0.Pop());
        double num2 = fny(A_0.Pop());
        A_0.Push(num2 * num);
    }
}
