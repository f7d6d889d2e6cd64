/*
 * Pops the right operand and then the left. If the left is a boxed int, both are truncated to int
 * and xored bitwise (6 and 3 give 5). Otherwise both are cast to bool, which throws
 * InvalidCastException if either is not a bool.
 */
using System.Collections.Generic;

internal class XorOperator : StackOperation, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		object operand_2 = stack.Pop();
		object operand_1 = stack.Pop();

		if (operand_1.GetType() == typeof(int))
		{
			int n1 = (int)dbl(operand_1);
			int n2 = (int)dbl(operand_2);
			stack.Push(n1 ^ n2);
		}
		else
		{
			bool b1 = (bool)operand_1;
			bool b2 = (bool)operand_2;
			stack.Push(b1 ^ b2);
		}
	}
}
