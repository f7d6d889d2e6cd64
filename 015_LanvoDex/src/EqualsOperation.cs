/// <summary>
/// Pops two values, then pushes a boxed bool saying whether the top one Equals the one below it.
/// </summary>
internal class EqualsOperation : OperationBase , IOperation {
	public override void Execute(System.Collections.Generic.Stack<object> stack) {
		stack.Push((object)stack.Pop().Equals(stack.Pop()));
	}
	void IOperation.Execute(System.Collections.Generic.Stack<object> stack) {
		Execute(stack);
	}
}
