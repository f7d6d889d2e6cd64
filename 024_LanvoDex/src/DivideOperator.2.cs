/*
 * Pops the divisor first and then the dividend, so the value pushed earlier is divided by the one
 * on top.
 */
using System.Collections.Generic;

/// <summary>
/// Performs one operation/arithmatic function.
/// </summary>
internal class DivideOperator : StackOperation, IStackOperator
{
	#region Methods
	public override void Evaluate(Stack<object> stack)
	{
		double operand2 = Evaluate(stack.Pop());
		double operand1 = Evaluate(stack.Pop());

		stack.Push(operand1 / operand2);
	}
	#endregion
}
