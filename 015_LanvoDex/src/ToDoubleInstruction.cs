/// <summary>
/// Replaces the stack's top value with its ConvertNumeric double conversion.
/// </summary>
internal class ToDoubleInstruction : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(global::System.Collections.Generic.Stack<object> stack)
	{
		stack.Push(ConvertNumeric(stack.Pop()));
	}
}
