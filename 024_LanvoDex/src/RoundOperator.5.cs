/*
 * Pops one operand converted with `dug` and pushes Math.Round of it, which rounds halves to even:
 * 2.5 becomes 2.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Security.AccessControl;

internal class RoundOperator : OperationBase, IStackOperator 
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(Math.Round(this.dug(stack.Pop())));
	}
}
