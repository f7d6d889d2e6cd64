/*
 * Pops the divisor, then the dividend, and pushes their double remainder.
 */
using System.Collections.Generic;

/// <summary>
/// 取餘運算子
/// </summary>
internal class ModuloOperation : ActionOperandBase, IStackConsumer
{
    #region IStackConsumer 成員

    public override void @__n5feceb66ffc86f38d952786c(Stack<object> operand_stack)
    {
        double number1 = ToDouble(operand_stack.Pop());
        double number2 = ToDouble(operand_stack.Pop());

        // The result's sign follows the dividend: with 7 below and 3 on top, it pushes 1.
        operand_stack.Push(number2 % number1);
    }

    #endregion
}
