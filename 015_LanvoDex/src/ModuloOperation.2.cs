/*
 * Pops the divisor, then the dividend, and pushes the floating-point remainder; -7 % 3 gives -1,
 * and a zero divisor gives NaN.
 */
using System.Collections.Generic;

internal class ModuloOperation : OperandConverter, IStackOperation {
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
		double divisor = OperandConverter.ToDouble(stack.Pop());
		double dividend = OperandConverter.ToDouble(stack.Pop());
		stack.Push((object) (dividend % divisor));
	}
}
