/// <summary>
/// Pops two values and pushes true when Equals reports them unequal.
/// </summary>
internal class NotEqualInstruction : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(global::System.Collections.Generic.Stack<object> stack)
	{
		stack.Push(!stack.Pop().Equals(stack.Pop()));
	}
}
