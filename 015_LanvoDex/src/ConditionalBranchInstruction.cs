/// <summary>
/// Pops the else operand, then the then operand, then a bool condition, and runs the chosen operand
/// on the same stack.
/// </summary>
internal class ConditionalBranchInstruction : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(global::System.Collections.Generic.Stack<object> stack)
	{
		object obj = stack.Pop();
		object obj2 = stack.Pop();
		object obj3 = stack.Pop();
		bool flag = (bool)obj3;
		if (flag)
		{
			((StringOperand)obj2).ProcessStack(stack);
		}
		else
		{
			((StringOperand)obj).ProcessStack(stack);
		}
	}
}
