/*
 * Pops two operands and pushes their XOR. If the deeper operand is an int, both are XORed as
 * integers; otherwise both are cast to bool.
 */
using System.Collections.Generic;

internal class XorOperator : StackOperationBase, IStackInstruction
{
	public override void Execute(Stack<object> a)
	{
		object arg2 = a.Pop();
		object arg1 = a.Pop();

		if (arg1.GetType() == typeof(int))
		{
			var val1 = (int)gvj(arg1);
			var val2 = (int)gvj(arg2);
			a.Push(val1 ^ val2);
		}
		else
		{
			var val1 = (bool)arg1;
			var val2 = (bool)arg2;
			a.Push(val1 ^ val2);
		}
	}
}
