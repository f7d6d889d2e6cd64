/*
 * Pops one value and pushes its bitwise complement if it is an int; any other value is cast to
 * bool and pushed as its logical negation.
 */
using System.Collections.Generic;

internal class NotOperation : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		object operand = stack.Pop();
		if (operand.GetType() == typeof(int))
		{
			int bits = (int)ConvertNumeric(operand);
			stack.Push(~bits);
		}
		else
		{
			bool value = (bool)operand;
			stack.Push(!value);
		}
	}
}
