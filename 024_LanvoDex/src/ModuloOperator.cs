/// <summary>
/// Pops the divisor, then the dividend, and pushes their remainder, e.g. -7 % 3 = -1.
/// </summary>
internal class ModuloOperator : StackOperation, IStackOperator {
	public override void Execute(System.Collections.Generic.Stack<object> stack) {
		double divisor = hig(stack.Pop());
		double dividend = hig(stack.Pop());
		stack.Push(dividend % divisor);
	}
}
