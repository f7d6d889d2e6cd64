/*
 * Replaces the top two stack values, converted by ejs, with a boolean less-than result.
 */
using System.Collections.Generic;

internal class LessThanOperation : StackOperation, IStackOperation
{
    #region IStackOperation Members

    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        double value1 = this.ejs(A_0.Pop());

        double value2 = this.ejs(A_0.Pop());
        // Second pop is the left operand: pushing 2 then 5 yields true.
        A_0.Push(value2 < value1);
    }

    #endregion
}
