/*
 * Pops the right operand, then the left, converts both to doubles with gvu, and pushes left <=
 * right.
 */
using System.Collections;
using System.Collections.Generic;

internal class LessOrEqualOperator : OperatorBase, IOperator
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double num = this.gvu(stack.Pop());
		double a_ = this.gvu(stack.Pop());
		stack.Push(a_ <= num);
	}
}
