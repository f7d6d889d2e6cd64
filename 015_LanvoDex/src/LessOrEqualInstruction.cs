/// <summary>
/// Pops the right then left operands, converts both to double and pushes left &lt;= right.
/// </summary>
internal class LessOrEqualInstruction : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(global::System.Collections.Generic.Stack<object> stack)
	{
		double a = ConvertNumeric(stack.Pop());
		double a2 = ConvertNumeric(stack.Pop());
		stack.Push(a2 <= a);
	}
}
