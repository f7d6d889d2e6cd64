/*
 * Pops one value and pushes it as a double with the fraction dropped toward zero, so -2.7 becomes
 * -2.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 截斷運算子
/// </summary>
internal class TruncateOperation : ActionOperandBase, IStackConsumer
{
    #region IStackConsumer 成員

    public override void @__n5feceb66ffc86f38d952786c(Stack<object> operand_stack)
    {
        operand_stack.Push(Math.Truncate(ToDouble(operand_stack.Pop())));
    }

    #endregion
}
