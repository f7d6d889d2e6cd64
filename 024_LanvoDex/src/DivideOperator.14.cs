/*
 * Pops the divisor first and then the dividend, and pushes dividend divided by divisor, so the top
 * of the stack is the right-hand operand.
 */
using System.Collections.Generic;

internal class DivideOperator : InstructionBase, IStackInstruction
{
	public override void Execute(Stack<object> stack)
	{
		double num = ToNumber(stack.Pop());
		double num2 = ToNumber(stack.Pop());
		stack.Push(num2 / num);
	}
}
