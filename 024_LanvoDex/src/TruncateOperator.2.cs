/// <summary>
/// Pops one number and pushes it truncated toward zero, e.g. -2.7 becomes -2.
/// </summary>
internal class TruncateOperator : StackOperation, IStackOperator {
	public override void Execute(System.Collections.Generic.Stack<object> stack) {
		stack.Push(System.Math.Truncate(hig(stack.Pop())));
	}
}
