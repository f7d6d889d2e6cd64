/*
 * Pops the divisor, then the dividend, converts both with `dug`, and pushes their double quotient;
 * the stack top is the right operand.
 */
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Security.AccessControl;

internal class DivideOperator : OperationBase, IStackOperator 
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double divisor = this.dug(stack.Pop());
		double dividend = this.dug(stack.Pop());
		stack.Push(dividend / divisor);
	}
}
