/*
 * Pops the divisor, then the dividend, and pushes their quotient back.
 */
using System.Collections.Generic;

internal class DivideOperation : StackOperation, IStackOperation {
	public override void Execute(Stack<object> A_0) {
		double num = ToDouble(A_0.Pop());
		double num2 = ToDouble(A_0.Pop());
		// Pushing 6 then 3 leaves 2.
		A_0.Push(num2 / num);
	}
}
