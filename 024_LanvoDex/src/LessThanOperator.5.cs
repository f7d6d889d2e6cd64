/*
 * Compares the two topmost stack values as doubles and pushes the boolean result.
 */
using System.Collections.Generic;

internal class LessThanOperator : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        // The top of the stack is the right operand, so pushing 1 then 2 yields true.
        double right = this.hcz(A_0.Pop());
        double left = this.hcz(A_0.Pop());
        A_0.Push(left < right);
    }
}
