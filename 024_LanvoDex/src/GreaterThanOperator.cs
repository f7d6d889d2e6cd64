/*
 * Pops two values, the top as the right side, and pushes whether the deeper one is greater.
 */
using System.Collections.Generic;

internal class GreaterThanOperator : StackOperationBase, IUndoStack
{
	public override void __n5feceb66ffc86f38d952786c (Stack<object> operands)
	{
		double secondNum = this.hwv (operands.Pop ());
		double firstNum = this.hwv (operands.Pop ());
		operands.Push (firstNum > secondNum);
	}
}
