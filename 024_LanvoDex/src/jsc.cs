/// <summary>
/// These stack instructions pop two operands and push a bool: inequality through Equals, and
/// less-or-equal on eql-converted values, with the earlier-pushed operand on the left.
/// </summary>
internal class NotEqualsInstruction : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		stack.Push(!stack.Pop().Equals(stack.Pop()));
	}
}
internal class LessOrEqualInstruction : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		double num = eql(stack.Pop());
		double num2 = eql(stack.Pop());
		stack.Push(num2 <= num);
	}
}
