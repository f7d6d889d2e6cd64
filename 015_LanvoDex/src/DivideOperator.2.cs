/*
 * Pops the divisor, then the dividend, and pushes the quotient; a zero divisor gives infinity or
 * NaN.
 */
using System.Collections.Generic;

internal class DivideOperator : ActionOperandBase, IStackConsumer
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
        double op2 = ToDouble(stack.Pop());
        double op1 = ToDouble(stack.Pop());
        stack.Push(op1 / op2);
    }
}
