/*
 * Pops one operand and pushes its bitwise complement if it is a boxed int, or its logical negation
 * if it is a bool.
 */
using System.Collections.Generic;

internal class NotOperator : OperationBase, IOperation
{
	public override void Serialize(Stack<object> stack)
	{
		object value = stack.Pop();
		if (value.GetType() == typeof(int))
		{
			int intValue = (int)this.ConvertToDouble(value);
			stack.Push(~intValue);
			return;
		}
		// Anything else, including a double, throws InvalidCastException on unboxing.
		bool boolValue = (bool)value;
		stack.Push(!boolValue);
	}

	void IOperation.Serialize(Stack<object> stack)
	{
		this.Serialize(stack);
	}
}
