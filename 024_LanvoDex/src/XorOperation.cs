/*
 * Pops two operands, with the right one on top. It pushes their bitwise XOR when the left is an
 * int, and otherwise pushes whether the two bools differ.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class XorOperation : OperatorBase, IStackConsumer
{
	public override  void Execute(Stack<object> stack)
	{
		object right = stack.Pop();
		object left = stack.Pop();
		if (left.GetType() == typeof(int))
		{
			int leftValue = Convert.ToInt32(left);
			int rightValue = Convert.ToInt32(right);
			stack.Push(leftValue ^ rightValue);
		}
		else
		{
			bool leftFlag = (bool) left;
			bool rightFlag = (bool) right;
			stack.Push(leftFlag != rightFlag);
		}
	}
}
