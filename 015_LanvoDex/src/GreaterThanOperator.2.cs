/// <summary>
/// Pops the right operand first and then the left, and pushes left &gt; right as a bool. For a
/// stack ending 5, 3 it pushes true.
/// </summary>
internal class GreaterThanOperator : OperandConverter, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		double val2 = ToDouble(stack.Pop());

		double val1 = ToDouble(stack.Pop());

		stack.Push(val1 > val2);
	}
}
