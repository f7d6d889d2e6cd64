/*
 * Pops the divisor first and then the dividend, so pushing 6 and then 3 yields 2.
 */
using System.Collections.Generic;

internal class DivideOperator : StackOperation, IStackOperation {
	public override void Execute(Stack<object> stack) {
		double den = dbl(stack.Pop());
		double num = dbl(stack.Pop());
		stack.Push(num / den);
	}
}
