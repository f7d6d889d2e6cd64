/// <summary>
/// Pops the divisor, then the dividend, and pushes their floating-point remainder back onto the
/// stack.
/// </summary>
internal class ModuloOperator : StackInstruction, IStackOperation {
		public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
			double divisor=hbc(stack.Pop());
			double dividend=hbc(stack.Pop());
			// The remainder takes the dividend's sign, so -7 % 3 gives -1, and a zero divisor
			// gives NaN.
			stack.Push(dividend%divisor);
		}
		public ModuloOperator(){}}
