/*
 * Pops two values and pushes whether the deeper one is greater than or equal to the top one.
 */
using System.Collections.Generic;

internal class GreaterOrEqualOperator : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> A_0)
    {
        var op2 = ToDouble(A_0.Pop());
        var op1 = ToDouble(A_0.Pop());
        A_0.Push((object)(op1 >= op2));
        return;
    }
}
