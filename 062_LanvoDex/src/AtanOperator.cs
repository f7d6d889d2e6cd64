/*
 * Pops a denominator, then a numerator, and pushes the arc tangent of their quotient in degrees.
 */
using System;

using System.Collections.Generic;

internal class AtanOperator : OperationBase, IOperation
{
	public override void Serialize(Stack<object> stack)
	{
		double denominator = ConvertToDouble(stack.Pop());
		double numerator = ConvertToDouble(stack.Pop());
		// Multiplying by 180/π converts radians to degrees, so a zero denominator gives ±90 and
		// 0/0 gives NaN.
		stack.Push(Math.Atan(numerator / denominator) * 57.29577951308232);
	}

	void IOperation.Serialize(Stack<object> stack)
	{
		this.Serialize(stack);
	}
}
